// Stand-in for the Zoho Books / Zoho Invoice REST API v3, used by tests and local runs; not the real
// service. This file: the modules it serves and the documents it keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.ZohoBooks
{
    /// <summary>One REST module: its path(s) after books/v3/ (or invoice/v3/), its data file and its JSON names.</summary>
    public class ZohoModule
    {
        public string[] Paths;
        public string File;          // data/<organization_id>/<File>.json (organizations: data/organizations.json)
        public string ListKey;       // key of the list answer
        public string SingleKey;     // key of the by-id / create answer
        public string IdField;
        public string NumberField;   // voucher number, generated on create when not given
        public string NumberPrefix;
        public string DateField;     // field of date_start / date_end
        public string Label;         // used in messages ("Invoice does not exist.")
        public string ContactIdField;
        public string ContactNameField;
        public string NewStatus;     // status of a created document
        public bool PerOrganization = true;

        public static readonly List<ZohoModule> All = new List<ZohoModule>
        {
            new ZohoModule { Paths = new[] { "invoices" }, File = "invoices", ListKey = "invoices", SingleKey = "invoice", IdField = "invoice_id", NumberField = "invoice_number", NumberPrefix = "INV-", DateField = "date", Label = "Invoice", ContactIdField = "customer_id", ContactNameField = "customer_name", NewStatus = "draft" },
            new ZohoModule { Paths = new[] { "customerpayments" }, File = "customerpayments", ListKey = "customerpayments", SingleKey = "payment", IdField = "payment_id", NumberField = "payment_number", NumberPrefix = "", DateField = "date", Label = "Payment", ContactIdField = "customer_id", ContactNameField = "customer_name" },
            new ZohoModule { Paths = new[] { "creditnotes" }, File = "creditnotes", ListKey = "creditnotes", SingleKey = "creditnote", IdField = "creditnote_id", NumberField = "creditnote_number", NumberPrefix = "CN-", DateField = "date", Label = "Credit Note", ContactIdField = "customer_id", ContactNameField = "customer_name", NewStatus = "draft" },
            new ZohoModule { Paths = new[] { "bills" }, File = "bills", ListKey = "bills", SingleKey = "bill", IdField = "bill_id", NumberField = "bill_number", NumberPrefix = "BILL-", DateField = "date", Label = "Bill", ContactIdField = "vendor_id", ContactNameField = "vendor_name", NewStatus = "open" },
            new ZohoModule { Paths = new[] { "vendorpayments" }, File = "vendorpayments", ListKey = "vendorpayments", SingleKey = "vendorpayment", IdField = "payment_id", NumberField = "payment_number", NumberPrefix = "", DateField = "date", Label = "Payment", ContactIdField = "vendor_id", ContactNameField = "vendor_name" },
            new ZohoModule { Paths = new[] { "vendorcredits" }, File = "vendorcredits", ListKey = "vendor_credits", SingleKey = "vendor_credit", IdField = "vendor_credit_id", NumberField = "vendor_credit_number", NumberPrefix = "DN-", DateField = "date", Label = "Vendor Credit", ContactIdField = "vendor_id", ContactNameField = "vendor_name", NewStatus = "open" },
            new ZohoModule { Paths = new[] { "expenses" }, File = "expenses", ListKey = "expenses", SingleKey = "expense", IdField = "expense_id", DateField = "date", Label = "Expense", ContactIdField = "vendor_id", ContactNameField = "vendor_name", NewStatus = "unbilled" },
            new ZohoModule { Paths = new[] { "journals" }, File = "journals", ListKey = "journals", SingleKey = "journal", IdField = "journal_id", NumberField = "entry_number", NumberPrefix = "JRNL-", DateField = "journal_date", Label = "Journal", NewStatus = "published" },
            new ZohoModule { Paths = new[] { "banktransactions" }, File = "banktransactions", ListKey = "banktransactions", SingleKey = "banktransaction", IdField = "transaction_id", DateField = "date", Label = "Transaction", NewStatus = "manually_added" },
            new ZohoModule { Paths = new[] { "bankaccounts" }, File = "bankaccounts", ListKey = "bankaccounts", SingleKey = "bankaccount", IdField = "account_id", Label = "Account" },
            new ZohoModule { Paths = new[] { "reports/balancesheet" }, File = "balancesheet", ListKey = "balance_sheet", SingleKey = "balance_sheet", IdField = "name", Label = "Balance Sheet" },
            new ZohoModule { Paths = new[] { "estimates" }, File = "estimates", ListKey = "estimates", SingleKey = "estimate", IdField = "estimate_id", NumberField = "estimate_number", NumberPrefix = "EST-", DateField = "date", Label = "Estimate", ContactIdField = "customer_id", ContactNameField = "customer_name", NewStatus = "draft" },
            new ZohoModule { Paths = new[] { "salesorders" }, File = "salesorders", ListKey = "salesorders", SingleKey = "salesorder", IdField = "salesorder_id", NumberField = "salesorder_number", NumberPrefix = "SO-", DateField = "date", Label = "Sales Order", ContactIdField = "customer_id", ContactNameField = "customer_name", NewStatus = "draft" },
            new ZohoModule { Paths = new[] { "contacts" }, File = "contacts", ListKey = "contacts", SingleKey = "contact", IdField = "contact_id", Label = "Contact", NewStatus = "active" },
            new ZohoModule { Paths = new[] { "items" }, File = "items", ListKey = "items", SingleKey = "item", IdField = "item_id", Label = "Item", NewStatus = "active" },
            new ZohoModule { Paths = new[] { "compositeitems" }, File = "compositeitems", ListKey = "composite_items", SingleKey = "composite_item", IdField = "composite_item_id", Label = "Composite Item", NewStatus = "active" },
            new ZohoModule { Paths = new[] { "settings/taxes" }, File = "taxes", ListKey = "taxes", SingleKey = "tax", IdField = "tax_id", Label = "Tax" },
            new ZohoModule { Paths = new[] { "settings/taxgroups" }, File = "taxgroups", ListKey = "tax_groups", SingleKey = "tax_group", IdField = "tax_group_id", Label = "Tax Group" },
            new ZohoModule { Paths = new[] { "chartofaccounts" }, File = "chartofaccounts", ListKey = "chartofaccounts", SingleKey = "chart_of_account", IdField = "account_id", Label = "Account" },
            new ZohoModule { Paths = new[] { "categories" }, File = "categories", ListKey = "categories", SingleKey = "category", IdField = "category_id", Label = "Category" },
            new ZohoModule { Paths = new[] { "settings/units", "units" }, File = "units", ListKey = "units", SingleKey = "unit", IdField = "unit_id", Label = "Unit" },
            new ZohoModule { Paths = new[] { "settings/warehouses" }, File = "warehouses", ListKey = "warehouses", SingleKey = "warehouse", IdField = "warehouse_id", Label = "Warehouse" },
            new ZohoModule { Paths = new[] { "branches" }, File = "branches", ListKey = "branches", SingleKey = "branch", IdField = "branch_id", Label = "Branch" },
            new ZohoModule { Paths = new[] { "organizations" }, File = "organizations", ListKey = "organizations", SingleKey = "organization", IdField = "organization_id", Label = "Organization", PerOrganization = false },
        };

        /// <summary>Finds the module a path starts with (longest match); rest = the segments after it.</summary>
        public static ZohoModule Find(string[] segments, out string[] rest)
        {
            foreach (var m in All.SelectMany(m => m.Paths.Select(p => new { m, p })).OrderByDescending(x => x.p.Length))
            {
                var parts = m.p.Split('/');
                if (segments.Length >= parts.Length && parts.Select((s, i) => string.Equals(s, segments[i], StringComparison.OrdinalIgnoreCase)).All(b => b))
                {
                    rest = segments.Skip(parts.Length).ToArray();
                    return m.m;
                }
            }
            rest = null;
            return null;
        }
    }

    /// <summary>Documents per organization and module: loaded from the data folder, then kept in memory with what is posted.</summary>
    public class ZohoStore
    {
        readonly string dataDir;
        readonly Dictionary<string, List<JObject>> cache = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        public readonly object Sync = new object();

        public ZohoStore(string dataDir) { this.dataDir = dataDir; }

        public List<JObject> Docs(string orgId, ZohoModule m)
        {
            string key = (m.PerOrganization ? orgId : "") + "|" + m.File;
            List<JObject> list;
            if (!cache.TryGetValue(key, out list))
            {
                string file = m.PerOrganization ? Path.Combine(dataDir, orgId, m.File + ".json") : Path.Combine(dataDir, m.File + ".json");
                list = File.Exists(file) ? ((JArray)ParseJson(File.ReadAllText(file))).OfType<JObject>().ToList() : new List<JObject>();
                cache[key] = list;
            }
            return list;
        }

        /// <summary>The documents of the module kept in data/&lt;organization_id&gt;/&lt;file&gt;.json.</summary>
        public List<JObject> Docs(string orgId, string file)
        {
            return Docs(orgId, ZohoModule.All.First(m => m.File == file));
        }

        /// <summary>Parses JSON keeping date texts as they are written (Zoho's "+0530" stamps).</summary>
        public static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        public bool IsOrganization(string orgId)
        {
            if (string.IsNullOrEmpty(orgId)) return false;
            var orgs = Docs(null, ZohoModule.All.First(m => !m.PerOrganization));
            return orgs.Any(o => (string)o["organization_id"] == orgId);
        }

        public string NewId(string orgId, ZohoModule m)
        {
            long max = 0;
            foreach (var d in Docs(orgId, m))
            {
                long v;
                if (long.TryParse((string)d[m.IdField], out v) && v > max) max = v;
            }
            return (max == 0 ? 460000000010001L : max + 1).ToString();
        }

        public string NewNumber(string orgId, ZohoModule m)
        {
            int max = 0;
            foreach (var d in Docs(orgId, m))
            {
                var s = (string)d[m.NumberField] ?? "";
                if (!s.StartsWith(m.NumberPrefix)) continue;
                int v;
                if (int.TryParse(s.Substring(m.NumberPrefix.Length), out v) && v > max) max = v;
            }
            // Numbers are the fixed prefix plus one more than the largest number already used.
            // With a prefix they are padded to six digits, so INV-000006 is followed by
            // INV-000007; with an empty prefix they are bare. The real service numbers documents
            // by each organization's own numbering settings instead.
            return m.NumberPrefix == "" ? (max + 1).ToString() : m.NumberPrefix + (max + 1).ToString("D6");
        }
    }

    public static class ZohoTime
    {
        static readonly TimeSpan Ist = TimeSpan.FromHours(5.5);

        /// <summary>Zoho's time stamp form, e.g. 2024-04-05T10:15:30+0530.</summary>
        public static string Now()
        {
            // This stub gives every organization the fixed +0530 offset, whereas the real service
            // writes stamps in the time zone set for the organization.
            return DateTimeOffset.UtcNow.ToOffset(Ist).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + "+0530";
        }

        public static string Today()
        {
            return DateTimeOffset.UtcNow.ToOffset(Ist).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>Reads yyyy-MM-dd, Zoho time stamps (+0530 or +05:30) and other common forms.</summary>
        public static DateTimeOffset? Parse(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            s = Regex.Replace(s.Trim(), @"([+-]\d\d)(\d\d)$", "$1:$2");
            if (Regex.IsMatch(s, @"(Z|[+-]\d\d:\d\d)$"))
            {
                DateTimeOffset d;
                if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                return null;
            }
            // No offset given: Indian time, as the organizations served here are Indian.
            DateTime t;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) return new DateTimeOffset(DateTime.SpecifyKind(t, DateTimeKind.Unspecified), Ist);
            return null;
        }
    }
}
