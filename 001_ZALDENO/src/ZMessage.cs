namespace ZALDENO
{
    /// <summary>
    /// A message for the user: its kind, title and text, how long it stays up (DisplaySecond, in
    /// milliseconds as BU.ZMessage sets it) and the CSS class of the box. BU.ZMessage keeps one
    /// in the session when the page redirects.
    /// </summary>
    public class ZMessage
    {
        public eMsgType MsgType { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public int DisplaySecond { get; set; }

        public string Class { get; set; }
    }
}
