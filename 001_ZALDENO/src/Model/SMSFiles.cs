/*
 * Describes one uploaded file row for the attribute-driven mapper. Only FilesId is marked
 * identity, and the other eight columns are listed for insert. File name, extension and short code
 * are separate strings. UploadTime, ViewCount, FileType and eStatus are nullable, so any of them
 * can be missing.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSFiles table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSFiles", true)]
    public class SMSFiles : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is the one column not written on insert.
        /// </summary>
        [ModelPropertyAttribute("FilesId", "identity-select-delete-update")]
        public int? FilesId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// FileName and FileExtention are separate strings, and this class does not join or check
        /// them.
        /// </summary>
        [ModelPropertyAttribute("FileExtention", "insert-select-delete-update")]
        public string FileExtention { get; set; }

        [ModelPropertyAttribute("FileName", "insert-select-delete-update")]
        public string FileName { get; set; }

        [ModelPropertyAttribute("FileShortCode", "insert-select-delete-update")]
        public string FileShortCode { get; set; }

        /// <summary>
        /// FileType is int? and has no e prefix, unlike eStatus, though both hold nullable
        /// integers.
        /// </summary>
        [ModelPropertyAttribute("FileType", "insert-select-delete-update")]
        public int? FileType { get; set; }

        [ModelPropertyAttribute("UploadTime", "insert-select-delete-update")]
        public DateTime? UploadTime { get; set; }

        /// <summary>
        /// A lifted int? increment leaves null unchanged. If ViewCount is null, ViewCount + 1 is
        /// null, not 1.
        /// </summary>
        [ModelPropertyAttribute("ViewCount", "insert-select-delete-update")]
        public int? ViewCount { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
