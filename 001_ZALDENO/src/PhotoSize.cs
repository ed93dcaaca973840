namespace ZALDENO
{
    /// <summary>
    /// One thumbnail size, read from the name of an ePhotoSize member (e.g. W100xH80 gives
    /// Weight 100, Height 80). Weight is the width in pixels.
    /// </summary>
    public class PhotoSize
    {
        public ePhotoSize ePhotoSize { get; set; }

        public float Weight { get; set; }

        public float Height { get; set; }
    }
}
