namespace ZALDENO
{
    /// <summary>
    /// A file already on the server that BU.UploadFile files under a folder: ImagePath is its
    /// current (virtual) path, ControlId the id it is stored under, Entention its extension
    /// (".jpg" when empty). IsRemoveOrignalFile true moves the file instead of copying it.
    /// </summary>
    public class UploadPhoto
    {
        public string ControlId { get; set; }

        public string ImagePath { get; set; }

        public string Entention { get; set; }

        public bool? IsRemoveOrignalFile { get; set; }
    }
}
