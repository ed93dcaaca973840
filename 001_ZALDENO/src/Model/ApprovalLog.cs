/*
 * Describes one ApprovalLog row for the model layer: all nine columns share the same
 * insert-select-delete-update list, and unlike Area and BookNameValue no column is marked
 * identity.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ApprovalLog table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ApprovalLog", true)]
    public class ApprovalLog : IModel
    {
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("FeatureId", "insert-select-delete-update")]
        public int? FeatureId { get; set; }

        /// <summary>
        /// LogTime is the only DateTime member, so JSON read into this model through
        /// JU.zDeserializeJSON turns its text into a date, while the string members keep their text
        /// as sent.
        /// </summary>
        [ModelPropertyAttribute("LogTime", "insert-select-delete-update")]
        public DateTime? LogTime { get; set; }

        [ModelPropertyAttribute("ModuleId", "insert-select-delete-update")]
        public string ModuleId { get; set; }

        [ModelPropertyAttribute("Note", "insert-select-delete-update")]
        public string Note { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        [ModelPropertyAttribute("eFeature", "insert-select-delete-update")]
        public int? eFeature { get; set; }

        [ModelPropertyAttribute("eModule", "insert-select-delete-update")]
        public int? eModule { get; set; }

        [ModelPropertyAttribute("eZApprovalStatus", "insert-select-delete-update")]
        public int? eZApprovalStatus { get; set; }
    }
}
