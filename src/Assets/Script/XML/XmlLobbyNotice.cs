using System.Collections.Generic;

public class XmlLobbyNotice
{
    public int day;
    public List<Notice> notice = new List<Notice>();

    /// <summary>
    /// Uses properties; XmlSerializer handles them like public fields.
    /// </summary>
    public class Notice
    {
        public string url { get; set; }
        public bool off { get; set; }
    }
}
