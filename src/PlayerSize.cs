/// <summary>
/// The player's two sizes, small or big; SMALL is 0.
/// </summary>
public enum PlayerSize
{
    SMALL,
    BIG
}
