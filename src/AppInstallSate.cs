/// <summary>
/// Install state of a promoted app; 0 means nothing recorded yet.
/// </summary>
public enum AppInstallSate
{
    NONE,
    INSTALLED
}
