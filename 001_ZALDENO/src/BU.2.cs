/*
 * Manages uploaded files and images for the web application, and also provides lookups for
 * location ids, dropdowns and permissions. Image paths follow the layout
 * Upload/<Folder>/<PhotoSize>/<Folder>_<Id><ext>. An upload is saved to the Original folder, and
 * resized JPEG copies are written for each photo size whose name parses to a width and height.
 * Files written under UploadFilePath are copied to a mirror path under UploadStaticFilePath, and
 * deleting a file also removes its mirror; replaced or deleted originals are moved to a Deleted
 * subfolder instead of being erased. The rest gets or creates location ids, checks whether an SMS
 * provider or client is still referenced, fills DropDownLists with an optional caption row, and
 * turns per-client authority rows into permission flags and a grouped menu table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Runtime.InteropServices;
using Utility;
using System.Drawing;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using System.Linq;

namespace ZALDENO
{
    public partial class BU
    {
        /// <summary>
        /// Returns the app-relative template folder for one organisation and creates it on disk
        /// first, so callers can write into it straight away. A null or empty OrgId returns ""
        /// without touching the disk. Example: OrgId "7" gives "~/Upload/ExcelTemplate/7".
        /// </summary>
        public static string GetExcelTemplatePath(string OrgId)
        {
            if (Validation.zIsNullOrEmpty(OrgId)) return "";

            string sPath = "~/Upload/ExcelTemplate/" + OrgId;
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(sPath)))
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(sPath));
            return sPath;
        }

        /// <summary>
        /// Builds the image URL from the enum member's name followed by ".jpg", placed under the
        /// SystemImages folder of StaticFilePath.
        /// </summary>
        public static string GetSystemImage(eSystemImage SystemImage)
        {
            return StaticFilePath + "SystemImages/" + SystemImage.ToString() + ".jpg";
        }

        public static string GetSystemImagePath()
        {
            return StaticFilePath + "SystemImages/";
        }

        /// <summary>
        /// Url.Authority holds only the host and port, with no scheme, so the HTTP prefix is added
        /// before the application's virtual root is appended. Example: authority "host:8080" with
        /// ApplicationPath "/app" gives HTTP + "host:8080/app".
        /// </summary>
        public static string GetRootURI()
        {
            string RootUri = string.Empty;
            RootUri = HttpContext.Current.Request.Url.Authority;
            if (!RootUri.ToLower().StartsWith("http") && !RootUri.ToLower().StartsWith("https"))
                RootUri = HTTP + RootUri;
            RootUri += HttpContext.Current.Request.ApplicationPath;
            return RootUri;
        }

        /// <summary>
        /// Turns an app-relative or page-relative path into an absolute URL by removing "~" and
        /// ".." and joining the result to GetRootURI with its trailing slash trimmed. Example:
        /// "~/Upload/A/B/A_5.jpg" and "../Upload/A/B/A_5.jpg" both become root +
        /// "/Upload/A/B/A_5.jpg".
        /// </summary>
        public static string GetFileURI(string ImagePath)
        {
            return GetRootURI().TrimEnd('/') + ImagePath.Replace("//", "##").Replace("..", "").Replace("~", "").Replace("//", "/");
        }

        /// <summary>
        /// Builds the page-relative path through GetFilePath, which also creates missing thumbnails
        /// and mirror copies, and then turns that path into an absolute URL.
        /// </summary>
        public static string GetFileURI(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id, string Extention)
        {
            return GetFileURI(GetFilePath(false, PhotoSize, Folder, Id, Extention));
        }

        /// <summary>
        /// A true FullPath gives an app-root "~/" path that Server.MapPath can resolve; otherwise
        /// the result is a page-relative "../" path. Both use the layout
        /// Upload/&lt;Folder&gt;/&lt;PhotoSize&gt;, built from enum member names. Example: true,
        /// size S, folder F gives "~/Upload/F/S".
        /// </summary>
        public static string GetFolderPath(bool FullPath, ePhotoSize PhotoSize, eFolder Folder)
        {
            string sFilePath = string.Empty;
            if (FullPath)
                sFilePath = "~/Upload/" + Folder.ToString() + "/" + PhotoSize.ToString();
            else
                sFilePath = "../Upload/" + Folder.ToString() + "/" + PhotoSize.ToString();
            return sFilePath;
        }

        public static string GetFilePath(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id, string Extention)
        {
            return GetFilePath(FullPath, PhotoSize, Folder, Id, Extention, false);
        }

        /// <summary>
        /// Always uses ".jpg" as the extension, and passes true as FullPath to the main overload.
        /// </summary>
        public static string GetFilePath(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id, bool IsGetDefaultPhoto)
        {
            string Extention = ".jpg";
            return GetFilePath(true, PhotoSize, Folder, Id, Extention, IsGetDefaultPhoto);
        }

        /// <summary>
        /// Resolves the path or URL of one sized image and, on the way, regenerates missing
        /// thumbnails and backfills missing mirror copies. A GIF always resolves to the Original
        /// size and is never passed to thumbnail creation. With IsGetDefaultPhoto set, a missing
        /// file resolves to a per-folder system image instead.
        /// </summary>
        public static string GetFilePath(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id, string Extention, bool IsGetDefaultPhoto)
        {
            bool IsGIFImage = BU.IsGIFImage(Extention);

            if (IsGIFImage) PhotoSize = ePhotoSize.Original;

            #region Check/Create Thumbnail image

            // Example: Folder "Item", Id "12", Extention ".png" gives "Item_12.png" inside
            // "../Upload/Item/<size>" when FullPath is false.
            string sFileName = Folder.ToString() + "_" + Id + Extention;
            string AbsoluteImageFilePath = GetFolderPath(FullPath, PhotoSize, Folder) + "/" + sFileName;

            // Despite its name, this holds the physical disk path. A leading ".." is turned into
            // "~" so that MapPath resolves the page-relative form from the application root, e.g.
            // "../Upload/..." becomes "~/Upload/...".
            string VirtualImageFilePath = HttpContext.Current.Server.MapPath(AbsoluteImageFilePath.Replace("..", "~"));
            // If a non-GIF sized file is missing, all sizes are regenerated from the original. If
            // the original is also missing, CreateThumbnailImage returns false and the file stays
            // missing.
            if (!IsGIFImage && !File.Exists(VirtualImageFilePath))
                CreateThumbnailImage(Folder, Id, Extention);

            // Backfills the mirror copy only when the physical path lies under UploadFilePath, the
            // file exists, and its mirror does not yet exist.
            if (VirtualImageFilePath.Contains(UploadFilePath))
            {
                string StaticFilePath = VirtualImageFilePath.Replace(UploadFilePath, UploadStaticFilePath);
                if (File.Exists(VirtualImageFilePath) && !File.Exists(StaticFilePath))
                    BU.UploadFileStatic(VirtualImageFilePath);
            }
            #endregion Check/Create Thumbnail image

            // For URLs, the ImageReplacePath segment is replaced with UploadStaticFilePath, so the
            // returned URL points at the mirror copy rather than the uploaded file.
            if (FullPath) AbsoluteImageFilePath = GetFileURI(AbsoluteImageFilePath).Replace(ImageReplacePath, UploadStaticFilePath);
            // The existence check runs after any regeneration above. The fallback path replaces
            // whatever was built, and it is named after the folder: StaticFilePath +
            // "SystemImages/<Folder>.jpg".
            if (IsGetDefaultPhoto && !File.Exists(VirtualImageFilePath))
                AbsoluteImageFilePath = StaticFilePath + "SystemImages/" + Folder.ToString() + ".jpg";

            // A scheme is added only when the URL does not already start with one.
            if (FullPath)
                return (AbsoluteImageFilePath.ToLower().StartsWith("http") || AbsoluteImageFilePath.ToLower().StartsWith("https")) ? AbsoluteImageFilePath : BU.HTTP + AbsoluteImageFilePath;
            else
                return AbsoluteImageFilePath;
        }

        public static bool CheckFileExist(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id)
        {
            return CheckFileExist(FullPath, PhotoSize, Folder, Id, ".jpg");
        }

        /// <summary>
        /// Checks only the exact sized file. Unlike GetFilePath, it does no thumbnail generation,
        /// GIF handling or default fallback.
        /// </summary>
        public static bool CheckFileExist(bool FullPath, ePhotoSize PhotoSize, eFolder Folder, string Id, string Extention)
        {
            return File.Exists(HttpContext.Current.Server.MapPath(GetFolderPath(FullPath, PhotoSize, Folder)
                        + "/" + Folder.ToString() + "_" + Id + Extention));
        }

        public static string UploadFile(FileUpload FileUpload, List<UploadPhoto> lstUploadPhoto, eFolder Folder, string FolderPkId, bool IsSetExtention)
        {
            return UploadFile(FileUpload, lstUploadPhoto, Folder, FolderPkId, IsSetExtention, true);
        }
        /// <summary>
        /// Saves either the posted file or, when none was posted, each listed temporary image into
        /// the Original folder of Folder. Returns the posted file's extension, or "" when the
        /// extension is blocked, when the list path runs, or when there was nothing to save. The
        /// Original folder is created even if nothing is saved.
        /// </summary>
        public static string UploadFile(FileUpload FileUpload, List<UploadPhoto> lstUploadPhoto, eFolder Folder, string FolderPkId, bool IsSetExtention, bool SetAutoName)
        {
            string FolderPath = HttpContext.Current.Server.MapPath(GetFolderPath(true, ePhotoSize.Original, Folder));
            if (!Directory.Exists(FolderPath))
                Directory.CreateDirectory(FolderPath);
            if (FileUpload != null && FileUpload.HasFile)
            {
                // When IsSetExtention is false, the name always ends in ".jpg", whatever the real
                // format is.
                string Extention = IsSetExtention ? Path.GetExtension(FileUpload.FileName) : ".jpg";
                // A blocked extension returns "" before anything is written, so no file, thumbnail
                // or mirror is produced.
                if (IsServerExecutableExtention(Extention))
                    return string.Empty;
                // With SetAutoName false, the "<Folder>_" prefix is left out and the file name is
                // just FolderPkId plus the extension.
                string FileName = (SetAutoName ? Folder.ToString() + "_" : string.Empty) + FolderPkId + Extention;
                string VirtualPath = FolderPath + @"\" + FileName;

                // An existing file with the same name is first moved to the Deleted folder under a
                // timestamped name, so the previous version is kept.
                if (File.Exists(VirtualPath))
                    MoveDeletedFile(VirtualPath, Folder);
                FileUpload.SaveAs(FolderPath + "/" + FileName);
                UploadFileStatic(FolderPath + "/" + FileName);
                // Thumbnails are made only for non-GIF files whose extension GeteFileType classes
                // as eFileType.Image; other file types are stored as they are.
                if (!IsGIFImage(Extention) && (GeteFileType(Extention) == (int)eFileType.Image))
                    CreateThumbnailImage(Folder, FolderPkId, Extention);

                return Extention;
            }
            else
            {
                // Each UploadPhoto names its source by the app-relative ImagePath. The target name
                // uses ControlId in place of FolderPkId, e.g. "<Folder>_<ControlId>.jpg".
                if (lstUploadPhoto.Count > 0)
                    foreach (UploadPhoto dr in lstUploadPhoto)
                    {
                        // An empty extension defaults to ".jpg", and this default is written back
                        // into the caller's UploadPhoto object.
                        if (Validation.zIsNullOrEmpty(dr.Entention))
                            dr.Entention = ".jpg";

                        string FileName = Folder.ToString() + "_" + dr.ControlId + dr.Entention;
                        string VirtualPath = FolderPath + "\\" + FileName;

                        // File.Move and File.Copy without overwrite throw if the target already
                        // exists; moving the old file aside first is what lets them succeed.
                        if (File.Exists(VirtualPath))
                            MoveDeletedFile(VirtualPath, Folder);
                        string SourceImagePath = HttpContext.Current.Server.MapPath(dr.ImagePath);
                        // IsRemoveOrignalFile set to true moves the source, so the temporary file
                        // is consumed; null or false copies it and leaves the source in place.
                        if ((dr.IsRemoveOrignalFile.HasValue) && dr.IsRemoveOrignalFile.Value)
                            File.Move(SourceImagePath, FolderPath + "/" + FileName);
                        else
                            File.Copy(SourceImagePath, FolderPath + "/" + FileName);
                        UploadFileStatic(FolderPath + "/" + FileName);
                        if (!IsGIFImage(dr.Entention) && (GeteFileType(dr.Entention) == (int)eFileType.Image))
                            CreateThumbnailImage(Folder, dr.ControlId, dr.Entention);
                    }
                return string.Empty;
            }
        }

        /// <summary>
        /// Normalises the extension before an exact list lookup: surrounding whitespace is trimmed,
        /// trailing dots and spaces are removed, and the text is lowercased. Example: ".ASPX. "
        /// becomes ".aspx", which is in the list; null becomes "", which is not.
        /// </summary>
        private static bool IsServerExecutableExtention(string Extention)
        {
            string ext = (Extention ?? string.Empty).Trim().TrimEnd('.', ' ').ToLowerInvariant();
            string[] lstBlocked = { ".aspx", ".asp", ".ashx", ".asmx", ".ascx", ".asax", ".axd", ".cshtml", ".vbhtml", ".config",
                ".master", ".svc", ".soap", ".rem", ".cer", ".asa", ".shtml", ".shtm", ".stm", ".php", ".xamlx", ".htaccess" };
            return lstBlocked.Contains(ext);
        }

        public static bool CreateThumbnailImage(eFolder Folder, string FolderPkId)
        {
            return CreateThumbnailImage(Folder, FolderPkId, ".jpg");
        }

        /// <summary>
        /// Regenerates every configured size from the Original file. Returns false when the
        /// original does not exist or when loading it or building the size list throws. It returns
        /// true even when some individual sizes failed to save.
        /// </summary>
        public static bool CreateThumbnailImage(eFolder Folder, string FolderPkId, string Extention)
        {
            string FolderPath = HttpContext.Current.Server.MapPath(GetFolderPath(true, ePhotoSize.Original, Folder));

            string FileName = Folder.ToString() + "_" + FolderPkId + Extention;
            // "/" as separator: System.Drawing hands its paths to native code, where MONO_IOMAP does not
            // turn "\" into "/".
            string VirtualPath = FolderPath + "/" + FileName;

            if (!File.Exists(VirtualPath))
                return false;
            // Image.FromFile keeps the source file open until the image is disposed, which the
            // outer finally does.
            System.Drawing.Image bmpImage = System.Drawing.Image.FromFile(VirtualPath);
            try
            {
                // Only sizes with parsed non-zero dimensions appear here, so the Original folder
                // is never overwritten by this loop.
                List<PhotoSize> lstPhotoSize = GetelstPhotoSize();

                foreach (PhotoSize odPhotoSize in lstPhotoSize)
                {
                    string TargatePath = HttpContext.Current.Server.MapPath(GetFolderPath(true, odPhotoSize.ePhotoSize, Folder));
                    if (!Directory.Exists(TargatePath))
                        Directory.CreateDirectory(TargatePath);
                    string ThumbFilePath = TargatePath + "/" + FileName;
                    // The Weight field carries the width, because GetDimention fills it from the
                    // first number of the size name.
                    System.Drawing.Image bitmap1 = resizeImage(bmpImage, (int)odPhotoSize.Weight, (int)odPhotoSize.Height);
                    // A failure while saving one size is swallowed and the loop moves on to the
                    // next size; bitmap1 is disposed either way.
                    try
                    {
                        // Any old thumbnail is deleted first. The output is always JPEG-encoded,
                        // so a file named ".png" holds JPEG data.
                        if (File.Exists(ThumbFilePath))
                            File.Delete(ThumbFilePath);
                        bitmap1.Save(ThumbFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        UploadFileStatic(ThumbFilePath);
                    }
                    catch { }
                    finally
                    {
                        bitmap1.Dispose();
                    }
                }
            }
            catch { return false; }
            finally
            {
                bmpImage.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Draws the whole source stretched to exactly Width × Height, so the aspect ratio is not
        /// kept. Example: an 800×600 source with a 200×200 target gives a 200×200 image squeezed
        /// horizontally.
        /// </summary>
        private static System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, int Width, int Height)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)Width / (float)sourceWidth);
            nPercentH = ((float)Height / (float)sourceHeight);
            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            int destWidth = Width;
            int destHeight = Height;

            // The Graphics object is disposed here. The returned Bitmap belongs to the caller, who
            // must dispose it, as CreateThumbnailImage does in its finally block.
            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage((System.Drawing.Image)b);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return (System.Drawing.Image)b;
        }

        /// <summary>
        /// Builds the size list from the ePhotoSize members whose names parse to a non-zero width
        /// and height. Members such as Original, whose name does not parse, are left out, so they
        /// are never treated as resize targets.
        /// </summary>
        public static List<PhotoSize> GetelstPhotoSize()
        {
            List<PhotoSize> lstPhotoSize = new List<PhotoSize>();
            foreach (ePhotoSize oPhotoSize in Enum.GetValues(typeof(ePhotoSize)))
            {
                float Height = 0;
                float Weight = 0;
                GetDimention(oPhotoSize.ToString(), ref Weight, ref Height);
                if (Height != 0 && Weight != 0)
                {
                    lstPhotoSize.Add(new PhotoSize() { ePhotoSize = oPhotoSize, Height = Height, Weight = Weight });
                }
            }
            return lstPhotoSize;
        }

        /// <summary>
        /// Removes every "W" and "H" and splits on lowercase "x". Example: a name "W150xH100"
        /// becomes "150x100", giving width 150 and height 100. "Original" splits into a single
        /// part, float.Parse throws, the exception is swallowed, and the zeros set before the try
        /// remain.
        /// </summary>
        private static void GetDimention(string PhotoSize, ref float Weight, ref float Height)
        {
            Weight = 0;
            Height = 0;
            try
            {
                PhotoSize = PhotoSize.Replace("W", "").Replace("H", "");
                string[] strDimention = PhotoSize.Split('x');
                Weight = float.Parse(strDimention[0]);
                Height = float.Parse(strDimention[1]);
            }
            catch { }
        }

        /// <summary>
        /// Moves a file into the Original folder's Deleted subfolder under a timestamped name, then
        /// removes its mirror. Example: "...\Original\Item_12.jpg" goes to
        /// "...\Original\Deleted\Item_12_&lt;GetDateTimeName()&gt;.jpg". The name parsing relies on
        /// the backslash separators that the callers build.
        /// </summary>
        private static void MoveDeletedFile(string FilePath, eFolder Folder)
        {
            //Check Deleted folder
            string DeletedFilePath = HttpContext.Current.Server.MapPath(GetFolderPath(true, ePhotoSize.Original, Folder)) + @"\Deleted";
            if (!Directory.Exists(DeletedFilePath))
                Directory.CreateDirectory(DeletedFilePath);
            string SourceFileName = FilePath;
            int lastIndex = SourceFileName.LastIndexOf(".");
            // The extension is taken from the last dot and lowercased. The stem is the text after
            // the last backslash, with that backslash removed.
            string Extention = SourceFileName.Substring(lastIndex).ToLower();
            if (lastIndex >= 0) SourceFileName = SourceFileName.Substring(0, lastIndex);
            string DeleteFileName = SourceFileName.Substring(SourceFileName.LastIndexOf(@"\")).Replace(@"\", "").ToString() + "_" + GetDateTimeName() + Extention;
            File.Move(FilePath, DeletedFilePath + @"\" + DeleteFileName);

            // The mirror copy is deleted rather than moved; only the uploaded original is kept in
            // Deleted.
            DeletedFileStatic(FilePath);
        }

        public static void DeleteImage(eFolder Folder, string FolderPkId)
        {
            DeleteImage(Folder, FolderPkId, ".jpg");
        }

        /// <summary>
        /// Loops over every ePhotoSize member, including any without parsable dimensions. The
        /// Original file is moved to Deleted so it can be recovered; the other sizes are deleted
        /// outright along with their mirrors.
        /// </summary>
        public static void DeleteImage(eFolder Folder, string FolderPkId, string Extention)
        {
            foreach (ePhotoSize PhotoSize in Enum.GetValues(typeof(ePhotoSize)))
            {
                string FilePath = HttpContext.Current.Server.MapPath(GetFolderPath(true, PhotoSize, Folder))
                    + "\\" + Folder.ToString() + "_" + FolderPkId + Extention;
                if (File.Exists(FilePath))
                    if (PhotoSize == ePhotoSize.Original)
                        MoveDeletedFile(FilePath, Folder);
                    else
                    {
                        File.Delete(FilePath);
                        DeletedFileStatic(FilePath);
                    }
            }
        }

        /// <summary>
        /// Mirrors a file by replacing UploadFilePath with UploadStaticFilePath in its path. Paths
        /// without that segment are ignored. The target directory is created if needed, any
        /// existing mirror is replaced, and all errors are swallowed so uploads carry on even if
        /// mirroring fails.
        /// </summary>
        public static void UploadFileStatic(string FilePath)
        {

            if (FilePath.Contains(UploadFilePath))
            {
                try
                {
                    string StaticFilePath = FilePath.Replace(UploadFilePath, UploadStaticFilePath);
                    string DirectoryPath = Path.GetDirectoryName(StaticFilePath);

                    if (!Directory.Exists(DirectoryPath))
                        Directory.CreateDirectory(DirectoryPath);

                    if (File.Exists(StaticFilePath))
                        File.Delete(StaticFilePath);
                    File.Copy(FilePath, StaticFilePath);
                }
                catch { }
            }
        }

        /// <summary>
        /// Removes the mirror path derived the same way as in UploadFileStatic; a missing mirror
        /// and any errors are ignored.
        /// </summary>
        public static void DeletedFileStatic(string FilePath)
        {
            if (FilePath.Contains(UploadFilePath))
            {
                try
                {
                    FilePath = FilePath.Replace(UploadFilePath, UploadStaticFilePath);
                    if (File.Exists(FilePath))
                        File.Delete(FilePath);
                }
                catch { }
            }
        }

        /// <summary>
        /// Get-or-create by name. When DX.Select yields rows, the first row's id is returned and,
        /// if that row's status is not Active, a status update to Active is issued. When no row
        /// exists, an Active record is inserted and DX.Insert's result is returned. The name is
        /// trimmed here, but not in the sibling methods.
        /// </summary>
        public static int GetCountryId(string CountryName)
        {
            CountryName = CountryName.Trim();
            DataTable dt = DX.Select(new Country() { CountryName = CountryName }, new Country() { CountryId = 0, eStatus = 0 });
            if (dt.Rows.Count > 0)
            {
                int CountryId = Convert.ToInt32(dt.Rows[0][CS.CountryId]);
                if (Validation.zToIntVal(dt.Rows[0][CS.eStatus]) != (int)eStatus.Active)
                {
                    DX.UpdateAsync(new Country() { CountryId = CountryId, eStatus = (int)eStatus.Active });
                }
                return CountryId;
            }
            else
            {
                return DX.Insert(new Country() { CountryName = CountryName, eStatus = (int)eStatus.Active });
            }
        }

        /// <summary>
        /// The same get-or-create and reactivate pattern, matching on both CountryId and the name
        /// as given, untrimmed.
        /// </summary>
        public static int GetStateId(int? CountryId, string StateName)
        {
            DataTable dt = DX.Select(new State() { CountryId = CountryId, StateName = StateName }, new State() { StateId = 0, eStatus = 0 });
            if (dt.Rows.Count > 0)
            {
                int StateId = Convert.ToInt32(dt.Rows[0][CS.StateId]);
                if (Validation.zToIntVal(dt.Rows[0][CS.eStatus]) != (int)eStatus.Active)
                {
                    DX.UpdateAsync(new State() { StateId = StateId, eStatus = (int)eStatus.Active });
                }
                return StateId;
            }
            else
            {
                return DX.Insert(new State() { StateName = StateName, CountryId = CountryId, eStatus = (int)eStatus.Active });
            }
        }

        /// <summary>
        /// The same pattern for cities, matching on StateId and the name as given.
        /// </summary>
        public static int GetCityId(int? ddlState, string txtOtherCity)
        {
            DataTable dt = DX.Select(new City() { StateId = ddlState, CityName = txtOtherCity }, new City() { CityId = 0, eStatus = 0 });
            if (dt.Rows.Count > 0)
            {
                int CityId = Convert.ToInt32(dt.Rows[0][CS.CityId]);
                if (Validation.zToIntVal(dt.Rows[0][CS.eStatus]) != (int)eStatus.Active)
                {
                    DX.UpdateAsync(new City() { CityId = CityId, eStatus = (int)eStatus.Active });
                }
                return CityId;
            }
            else
            {
                return DX.Insert(new City() { CityName = txtOtherCity, StateId = ddlState, eStatus = (int)eStatus.Active });
            }
        }

        /// <summary>
        /// The lookup matches only on CityId and the area name; the pincode is stored only when a
        /// new area is inserted and is never compared.
        /// </summary>
        public static int GetAreaId(int? ddlCity, string txtOtherArea, int? txtPincode)
        {
            DataTable dt = DX.Select(new Area() { CityId = ddlCity, AreaName = txtOtherArea }, new Area() { AreaId = 0, eStatus = 0 });
            if (dt.Rows.Count > 0)
            {
                int iAreaId = Convert.ToInt32(dt.Rows[0][CS.AreaId]);
                if (Validation.zToIntVal(dt.Rows[0][CS.eStatus]) != (int)eStatus.Active)
                {
                    DX.UpdateAsync(new Area() { AreaId = iAreaId, eStatus = (int)eStatus.Active });
                }
                return iAreaId;
            }
            else
            {
                return DX.Insert(new Area() { AreaName = txtOtherArea, CityId = ddlCity, Pincode = txtPincode, eStatus = (int)eStatus.Active });
            }
        }

        /// <summary>
        /// Runs three checks in order and stops at the first hit, setting Message. The provider
        /// counts as used if any non-deleted client references it as its provider or as its
        /// suggested provider, or if any non-deleted SMS purchase references it.
        /// </summary>
        public static bool IsSMSProviderUsed(int SMSProviderId, ref string Message)
        {
            if (DX.Select(new Query { SMSProviderId = SMSProviderId, eStatusNot = (int)eStatus.Delete }, eSP.qry_ClientCompact).Rows.Count > 0)
            {
                Message = "This Provider is already Used in Client";
                return true;
            }
            else if (DX.Select(new Query { SuggestedProviderId = SMSProviderId, eStatusNot = (int)eStatus.Delete }, eSP.qry_ClientCompact).Rows.Count > 0)
            {
                Message = "This Provider is already Used in Client";
                return true;
            }
            else if (BU.GetSMSPurchaseDt(new Query { SMSProviderId = SMSProviderId, eStatusNot = (int)eStatus.Delete }).Rows.Count > 0)
            {
                Message = "This Provider Purchasse SMS";
                return true;
            }
            return false;
        }

        public static bool IsSMSMemberGroupUsed(int SMSMemberGroupId, ref string Message)
        {
            return false;
        }

        public static bool IsSMSGroupDetailMasterUsed(int SMSGroupDetailMasterId, ref string Message)
        {
            return false;
        }

        public static bool IsSMSMemberUsed(int SMSMemberId, ref string Message)
        {
            return false;
        }

        /// <summary>
        /// Shows the placeholder list only when the request URL contains "localhost"; on any other
        /// host the container is hidden and the list is not bound. Tags holds newline-separated
        /// names. A column is appended only if its name is not already a substring of Tags, so a
        /// column "Name" is skipped when Tags contains "ClientName".
        /// </summary>
        public static void FillPlaceholderddl(ref DropDownList ddlPlaceHolder, ref HtmlGenericControl divPlaceHolder, string Tags, DataTable dtInput)
        {
            string CurrentUrl = HttpContext.Current.Request.Url.ToString().ToLower();
            if (CurrentUrl.Contains("localhost"))
            {
                foreach (DataColumn ColMaster in dtInput.Columns)
                {
                    if (!Tags.Contains(ColMaster.ColumnName))
                        Tags += ColMaster.ColumnName + "\n";
                }
                divPlaceHolder.Visible = true;
                // Splits on either line-ending style and drops empty entries, so trailing newlines
                // produce no blank items.
                ddlPlaceHolder.DataSource = Tags.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                ddlPlaceHolder.DataBind();
            }
            else
                divPlaceHolder.Visible = false;
        }

        /// <summary>
        /// A client counts as used if it has any non-deleted subscription or any non-deleted sender
        /// name with Approved status; the first hit sets Message.
        /// </summary>
        public static bool IsClientUsed(int ClientId, ref string Message)
        {
            if (BU.GetSMSSubscriptionDt(new Query { ClientId = ClientId, eStatusNot = (int)eStatus.Delete }).Rows.Count > 0)
            {
                Message = "This Client is already Used in Subscription";
                return true;
            }
            else if (BU.GetSMSSenderNameDt(new Query { ClientId = ClientId, eStatusNot = (int)eStatus.Delete, eApprovalStatus = (int)eApprovalStatus.Approved }).Rows.Count > 0)
            {
                Message = "This Client is already Used in SenderId";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Binds first and then tries to select. A value missing from the list makes the
        /// DropDownList throw, and a null SelectedValue throws on ToString; both are swallowed,
        /// leaving the default selection.
        /// </summary>
        public static void SetDDLDataSource(ref DropDownList ddl, object DataSource, string DataValueField, string DataTextField, object SelectedValue)
        {
            ddl.DataSource = DataSource;
            ddl.DataValueField = DataValueField;
            ddl.DataTextField = DataTextField;
            ddl.DataBind();
            try
            {
                ddl.SelectedValue = SelectedValue.ToString();
            }
            catch { }
        }
        /// <summary>
        /// A non-empty Caption inserts a row with value 0 at index 0 of the caller's DataTable, so
        /// the table is modified in place; filling twice from the same table adds two caption rows.
        /// </summary>
        public static void FillDropdown(ref DropDownList ddl, DataTable dt, string Caption, string DataValueField, string DataTextField)
        {
            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dt.NewRow();
                dr[DataValueField] = 0;
                dr[DataTextField] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }
            ddl.DataSource = dt;
            ddl.DataValueField = DataValueField;
            ddl.DataTextField = DataTextField;
            ddl.DataBind();
        }

        public static void FillAreaddl(ref DropDownList ddl, Query objQuery, string Caption)
        {
            DataTable dt = DX.Select(objQuery, eSP.qry_Area);

            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dt.NewRow();
                dr[CS.FullAreaName] = Caption;
                dr[CS.AreaId] = 0;
                dt.Rows.InsertAt(dr, 0);
            }
            ddl.DataSource = dt;
            ddl.DataValueField = CS.AreaId;
            ddl.DataTextField = CS.FullAreaName;
            ddl.DataBind();

            // An item count of 2 means the caption plus exactly one real area, so that single area
            // is preselected.
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        public static void FillClientddl(ref DropDownList ddl, Query objQuery, string Caption)
        {
            DataTable dt = DX.Select(objQuery, eSP.qry_ClientCompact);

            string ClientName = CS.ClientName;
            // For advertising clients, DisplayClientName is used both for the caption row and as
            // the text field.
            if (objQuery.IsAdverticeClient.HasValue && objQuery.IsAdverticeClient.Value)
                ClientName = CS.DisplayClientName;
            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dt.NewRow();
                dr[ClientName] = Caption;
                dr[CS.ClientId] = 0;
                dt.Rows.InsertAt(dr, 0);
            }
            ddl.DataSource = dt;
            ddl.DataValueField = CS.ClientId;
            ddl.DataTextField = ClientName;
            ddl.DataBind();

            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Resolves permission flags for one authority type, defaulting to the current client. It
        /// expects the client row to exist, because Rows[0] throws on an empty result.
        /// </summary>
        public static Authority GetAuthority(eAuthority AuthorityType, int? ClientId = null)
        {
            if (ClientId == null)
                ClientId = GetClientId();
            DataRow ClientDr = DX.Select(new Client { ClientId = ClientId }, new Client { DesignationId = 0, IsAdverticeClient = false, IsSMSClient = false }).Rows[0];

            // A client with the Admin designation gets every right, without reading authority rows
            // or checking expiry.
            if (Validation.zToInt(ClientDr[CS.DesignationId]) == (int)eDesignationType.Admin)
            {
                return new Authority() { IsView = true, IsAddEdit = true, IsDelete = true };
            }
            else
            {
                DataTable dt = DX.Select(new ClientAuthority
                {
                    ClientId = ClientId,
                    eAuthority = (int)AuthorityType
                },
                    new ClientAuthority
                    {
                        IsAllowView = false,
                        IsAllowAddEdit = false,
                        IsAllowDelete = false,
                        ExpiryDate = DateTime.Today
                    });

                // Only the first matching authority row is used.
                if (dt.Rows.Count > 0)
                {
                    DateTime? ExpiryDate = null;
                    if (!Validation.zIsNullOrEmpty(dt.Rows[0][CS.ExpiryDate]))
                        ExpiryDate = Validation.zToDate(dt.Rows[0][CS.ExpiryDate]);

                    // The right expires only when its date is strictly before
                    // IndianDateTime.Today, so a right expiring today is still valid. A null
                    // expiry never expires.
                    bool Expired =
                        (ExpiryDate != null ? ((DateTime)ExpiryDate) < BU.IndianDateTime.Today : false);

                    // An expired right keeps its view flag but loses add/edit and delete.
                    return new Authority()
                    {
                        IsView = Convert.ToBoolean(dt.Rows[0][CS.IsAllowView]),
                        IsAddEdit = Expired ? false : Convert.ToBoolean(dt.Rows[0][CS.IsAllowAddEdit]),
                        IsDelete = Expired ? false : Convert.ToBoolean(dt.Rows[0][CS.IsAllowDelete]),
                        ExpiryDate = ExpiryDate
                    };
                }
                else
                {
                    // A missing authority row denies everything.
                    return new Authority() { IsView = false, IsAddEdit = false, IsDelete = false };
                }
            }
        }

        /// <summary>
        /// Builds a menu table of authority groups. Each group starts with a header row
        /// (AuthorityId 0, group name, null flags), followed by one row for each authority the user
        /// may view. Admins skip the client lookup and get all flags set to true.
        /// </summary>
        public static DataTable GetAuthorityData(bool IsAdmin)
        {
            DataTable dtClientAuthority = new DataTable();
            if (!IsAdmin)
            {
                dtClientAuthority = DX.Select(new ClientAuthority
                {
                    ClientId = LoginUtilities.GetClientId(),
                    IsAllowView = true
                });
            }

            DataTable dtAuthority = new DataTable();
            dtAuthority.Columns.Add(CS.AuthorityId, typeof(Int32));
            dtAuthority.Columns.Add(CS.AuthorityName, typeof(String));
            dtAuthority.Columns.Add(CS.IsAllowView, typeof(Boolean));
            dtAuthority.Columns.Add(CS.IsAllowAddEdit, typeof(Boolean));
            dtAuthority.Columns.Add(CS.IsAllowDelete, typeof(Boolean));

            // Each group works on a fresh clone with the same columns and no rows, so rows from
            // one group never leak into the next.
            DataTable dtAuthorityForMenu = dtAuthority.Clone();

            #region SMS
            dtAuthorityForMenu = dtAuthority.Clone();
            dtAuthorityForMenu.Rows.Add(new object[] { 0, "SMS" });
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSCompose);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSTemplate);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSMember);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSMedia);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSLog);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSClientEvent);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSSenderId);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SMSViewSubscription);

            // A row count above 1 means at least one authority row besides the header, so groups
            // with no viewable entries are left out. The tables have no primary key, so Merge
            // appends the rows.
            if (dtAuthorityForMenu.Rows.Count > 1)
                dtAuthority.Merge(dtAuthorityForMenu);
            #endregion SMS

            #region Books
            dtAuthorityForMenu = dtAuthority.Clone();
            dtAuthorityForMenu.Rows.Add(new object[] { 0, "Books" });
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksContact);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksItem);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SolmefenSKUMaster);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SolmefenSKUGenerator);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksBundle);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksViewItemStock);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksSalesOrder);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksSOPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryTransferOrder);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryLoadingSlip);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryLoadingSlipProcessStatus);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryLoadingSlipApprovalStatus);

            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksSOtoPO);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksPackages);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksInvoice);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksInvoicePrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksPayment);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksBill);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksBillPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksPurchaseOrder);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksPOPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryPurchaseReceive);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryPRPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksDCPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksTOPrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.InventoryPurchaseReceivePending);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksChequePrinting);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksQCReport);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksEstimatePrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksQuickBankReconciliation);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksCompanyProfile);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksCompanyFacility);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksIssueReturn);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksInwardOutward);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.PrintBarcode);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BookItemGroup);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BookRFQSales);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BookRFQPurchase);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksWhatsApp);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.BooksCustomFunction);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.CRMCustomFunction);

            if (dtAuthorityForMenu.Rows.Count > 1)
                dtAuthority.Merge(dtAuthorityForMenu);
            #endregion Books

            #region Accounts
            dtAuthorityForMenu = dtAuthority.Clone();
            dtAuthorityForMenu.Rows.Add(new object[] { 0, "Octfis" });
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.ZBOrganization);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.StandaloneChequePrint);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.SetUserAuthority);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.ZBtoTally);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.ExcelUtility);

            if (dtAuthorityForMenu.Rows.Count > 1)
                dtAuthority.Merge(dtAuthorityForMenu);
            #endregion Accounts
            #region EwayBill
            dtAuthorityForMenu = dtAuthority.Clone();
            dtAuthorityForMenu.Rows.Add(new object[] { 0, "Eway Bill" });
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.EwayBillViewSubscription);
            SetApplyAuthority(dtClientAuthority, IsAdmin, ref dtAuthorityForMenu, eAuthority.EwayBillLog);


            if (dtAuthorityForMenu.Rows.Count > 1)
                dtAuthority.Merge(dtAuthorityForMenu);
            #endregion
            return dtAuthority;
        }

        /// <summary>
        /// For admins, every authority is added with all flags true. For everyone else, the row
        /// matching the authority's integer value is looked up, and a missing row leaves all flags
        /// false. A row is added only when view is allowed, so an authority with add/edit but no
        /// view never shows in the menu.
        /// </summary>
        private static void SetApplyAuthority(DataTable dtClientAuthority, bool IsAdmin, ref DataTable dtAuthority, eAuthority Authority)
        {
            bool IsAllowView = true;
            bool IsAllowAddEdit = true;
            bool IsAllowDelete = true;
            if (!IsAdmin)
            {
                // The filter compares the CS.eAuthority column with the enum's integer value, e.g.
                // "<column> = 12".
                DataRow[] dr = dtClientAuthority.Select(CS.eAuthority + " = " + ((int)Authority));
                IsAllowView = (dr.Length == 0) ? false : Convert.ToBoolean(dr[0][CS.IsAllowView]);
                IsAllowAddEdit = (dr.Length == 0) ? false : Convert.ToBoolean(dr[0][CS.IsAllowAddEdit]);
                IsAllowDelete = (dr.Length == 0) ? false : Convert.ToBoolean(dr[0][CS.IsAllowDelete]);
            }
            if (IsAllowView)
                dtAuthority.Rows.Add(new object[] { (int)Authority, BU.GetDescription(Authority), IsAllowView, IsAllowAddEdit, IsAllowDelete });
        }
    }
}
