/// <summary>
/// Plain settings object with relative path constants; every string field starts empty, so an
/// element missing from the XML leaves an empty string rather than null.
/// </summary>
public class XmlAdmin
{
    public const string AdminPath = "Update/admin.xml";
    public const string PrepareName = "prepare_update.txt";

    public string assetbundlePath = string.Empty;
    public string updateInfoPath = string.Empty;
    public string uploadPath = string.Empty;
    public string updateFTP = string.Empty;
    public string ftpUserName = string.Empty;
    public string ftpuserPassword = string.Empty;
    public string url = string.Empty;
    public string cdn = string.Empty;
}
