/*
 * Describes one notification row for the attribute-driven mapper. None of its eight properties is
 * marked identity, so every column is listed for insert. ComponantId and eComponantType are stored
 * side by side. eReadStatus and eViewStatus are two separate nullable codes that can change
 * independently.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the Notification table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("Notification", true)]
    public class Notification : IModel
    {
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("ComponantId", "insert-select-delete-update")]
        public int? ComponantId { get; set; }

        /// <summary>
        /// DateTime? lets a row have no insert time at all instead of a default date.
        /// </summary>
        [ModelPropertyAttribute("InsertTime", "insert-select-delete-update")]
        public DateTime? InsertTime { get; set; }

        [ModelPropertyAttribute("NotificationText", "insert-select-delete-update")]
        public string NotificationText { get; set; }

        [ModelPropertyAttribute("eComponantType", "insert-select-delete-update")]
        public int? eComponantType { get; set; }

        [ModelPropertyAttribute("eNotificationType", "insert-select-delete-update")]
        public int? eNotificationType { get; set; }

        /// <summary>
        /// eReadStatus and eViewStatus are separate int? columns, so one can be set while the other
        /// stays null.
        /// </summary>
        [ModelPropertyAttribute("eReadStatus", "insert-select-delete-update")]
        public int? eReadStatus { get; set; }

        [ModelPropertyAttribute("eViewStatus", "insert-select-delete-update")]
        public int? eViewStatus { get; set; }
    }
}
