/// <summary>
/// One entry of the more-games list.
/// </summary>
public class AppInfo
{
    public string Id;
    public string AppId;
    public string PackageName;
    public string Description;
    public string IconURL;
    public string Name;
    public string URL;
    public string Display_App;
    public int zOrder;
    public int Gold;
}
