/// <summary>
/// Whether the player is alive, dead or has won; LIVE is 0.
/// </summary>
public enum PlayerStatus
{
    LIVE,
    DEAD,
    WIN
}
