using System.Collections.Generic;
using ZALDENO.Tally;

namespace DALTATRA
{
    public partial class frmTallyToZB
    {
        /// <summary>
        /// Sub-folder of XML/ holding the "List of Accounts" exports (ledgers and groups).
        /// </summary>
        private const string AccountFolderName = "ACCOUNTS";

        /// <summary>
        /// Sub-folder of XML/ holding the stock item and stock group exports.
        /// </summary>
        private const string ItemFolderName = "STOCKITEMS";

        /// <summary>
        /// Zoho organisation chosen in cmbOrg.
        /// </summary>
        private string OrgId = "";

        /// <summary>
        /// True while AP/All_APL_SKU.txt maps Tally items to Zoho item names.
        /// </summary>
        private bool IsSetZohoItem = false;

        /// <summary>
        /// One line of a Tally voucher as it goes into the Zoho import sheet: a stock item, or a
        /// ledger taken as an item.
        /// </summary>
        public class VoucherItemDetail
        {
            public string ItemName;
            public string ZohoItemName;
            public string AccountName;
            public string SKU;
            public string HSNCode;
            public string Unit;
            public string TaxName;
            public string TaxType;
            public string MigrationNote;
            public double Qty;
            public double Rate;
            public double Discount;
            public double DiscountAmount;
            public double TaxPercentage;
            public bool IsAPProduct;
            public List<BATCHALLOCATIONS> lstBatchDetails = new List<BATCHALLOCATIONS>();
            public List<ZALDENO.ZOHO.CustomField> lstCustomField = new List<ZALDENO.ZOHO.CustomField>();
        }

        /// <summary>
        /// One entry of AP/All_APL_SKU.txt: the Zoho item name of a SKU.
        /// </summary>
        public class ZBItems
        {
            public string SKU;
            public string Name;
        }

        /// <summary>
        /// AP/All_APL_SKU.txt: {"ZBItem":[{"SKU":"...","Name":"..."}]}
        /// </summary>
        public class ZBItemsList
        {
            public List<ZBItems> ZBItem;
        }
    }
}
