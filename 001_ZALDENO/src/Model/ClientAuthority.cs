/*
 * Each of the six nullable columns is parsed by ModelPropertyAttribute into true insert, select,
 * update and delete flags. IsIdentity stays false because no operation string names identity, so
 * none of these columns is taken as the row key of an update.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ClientAuthority table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ClientAuthority", true)]
    public class ClientAuthority : IModel
    {
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// Nullable, so a missing expiry stays null rather than NullValue.datetimeNull, which is
        /// the no-value mark for models with non-nullable DateTime properties.
        /// </summary>
        [ModelPropertyAttribute("ExpiryDate", "insert-select-delete-update")]
        public DateTime? ExpiryDate { get; set; }

        [ModelPropertyAttribute("IsAllowAddEdit", "insert-select-delete-update")]
        public bool? IsAllowAddEdit { get; set; }

        [ModelPropertyAttribute("IsAllowDelete", "insert-select-delete-update")]
        public bool? IsAllowDelete { get; set; }

        [ModelPropertyAttribute("IsAllowView", "insert-select-delete-update")]
        public bool? IsAllowView { get; set; }

        [ModelPropertyAttribute("eAuthority", "insert-select-delete-update")]
        public int? eAuthority { get; set; }
    }
}
