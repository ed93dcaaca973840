// Stand-in for Tally used by tests and local runs; not the real program. This part keeps the
// open company's books.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Stubs.Tally
{
    /// <summary>
    /// The open company's masters (GROUP, LEDGER, STOCKGROUP, STOCKITEM, UNIT, VOUCHERTYPE, ...)
    /// and vouchers as Tally XML elements, loaded from Masters.xml and Vouchers.xml of the data
    /// folder and written back there after every import that changed something. Settings.xml
    /// names the open company. Names and aliases match ignoring case, as in Tally.
    /// </summary>
    public class TallyBooks
    {
        internal static readonly XNamespace UDF = "TallyUDF";

        private readonly string dataDir;

        private readonly List<XElement> masters;

        private readonly List<XElement> vouchers;

        public TallyBooks(string dataDir)
        {
            this.dataDir = dataDir;
            masters = ReadObjects("Masters.xml");
            vouchers = ReadObjects("Vouchers.xml");
        }

        /// <summary>
        /// COMPANY of Settings.xml, read on every request so it can be switched while running.
        /// Empty (or no Settings.xml) means no company is open.
        /// </summary>
        public string Company()
        {
            string path = Path.Combine(dataDir, "Settings.xml");
            if (!File.Exists(path))
                return "";
            return ((string)TallyServer.Parse(File.ReadAllText(path, Encoding.UTF8)).Root.Element("COMPANY") ?? "").Trim();
        }

        public List<XElement> VoucherRegister(string voucherType, string fromDate, string toDate)
        {
            DateTime? from = ToDate(fromDate), to = ToDate(toDate);
            return vouchers.Where(v => (voucherType.Trim() == "" || Same(TypeOf(v), voucherType))
                    && (from == null || ToDate((string)v.Element("DATE")) >= from)
                    && (to == null || ToDate((string)v.Element("DATE")) <= to))
                .OrderBy(v => (string)v.Element("DATE")).ToList();
        }

        public List<XElement> ListOfAccounts()
        {
            return masters.Where(m => m.Name == "GROUP" || m.Name == "LEDGER").ToList();
        }

        /// <summary>
        /// Objects of a collection TYPE ("Voucher", "StockItem", "Stock Groups", "LEDGER", ...)
        /// for which every formula holds.
        /// </summary>
        public List<XElement> Collection(string type, List<string> formulae, Dictionary<string, string> variables)
        {
            string kind = (type ?? "").Replace(" ", "").ToUpperInvariant();
            if (kind.EndsWith("S"))
                kind = kind.Substring(0, kind.Length - 1);
            IEnumerable<XElement> objects = kind == "VOUCHER" ? vouchers : masters.Where(m => m.Name.LocalName == kind);
            return objects.Where(o => formulae.All(f => Holds(f, o, variables))).ToList();
        }

        /// <summary>
        /// Imports every object of the request's TALLYMESSAGEs and answers with Tally's counts
        /// and one LINEERROR for each object refused.
        /// </summary>
        public XElement Import(XElement envelope)
        {
            int created = 0, altered = 0;
            List<string> lineErrors = new List<string>();
            foreach (XElement obj in envelope.Descendants("TALLYMESSAGE").SelectMany(m => m.Elements()).ToList())
            {
                bool wasAltered;
                string error = obj.Name == "VOUCHER" ? ImportVoucher(new XElement(obj), out wasAltered) : ImportMaster(new XElement(obj), out wasAltered);
                if (error != null)
                    lineErrors.Add(error);
                else if (wasAltered)
                    altered++;
                else
                    created++;
            }
            if (created + altered > 0)
            {
                WriteObjects("Masters.xml", "All Masters", masters);
                WriteObjects("Vouchers.xml", "Vouchers", vouchers);
            }
            return new XElement("RESPONSE", lineErrors.Select(e => new XElement("LINEERROR", e)),
                new XElement("CREATED", created), new XElement("ALTERED", altered), new XElement("DELETED", 0),
                new XElement("LASTVCHID", vouchers.Count), new XElement("LASTMID", masters.Count), new XElement("COMBINED", 0),
                new XElement("IGNORED", 0), new XElement("ERRORS", lineErrors.Count), new XElement("CANCELLED", 0), new XElement("EXCEPTIONS", 0));
        }

        /// <summary>
        /// A new master is added under its name; one that matches an existing name or alias
        /// alters it: each tag sent replaces that tag's elements. The parent group, stock group
        /// and base unit must exist.
        /// </summary>
        private string ImportMaster(XElement master, out bool altered)
        {
            altered = false;
            string kind = master.Name.LocalName;
            string name = NameOf(master);
            if (name == "")
                return "The name of the " + kind.ToLower() + " is not given!";
            string parent = ((string)master.Element("PARENT") ?? "").Replace("\u0004", "").Trim();
            if (parent != "" && !Same(parent, "Primary"))
            {
                string parentKind = kind == "LEDGER" || kind == "GROUP" ? "GROUP" : kind == "STOCKITEM" || kind == "STOCKGROUP" ? "STOCKGROUP" : null;
                if (parentKind != null && !Resolve(master.Element("PARENT"), parentKind))
                    return (parentKind == "GROUP" ? "Group '" : "Stock Group '") + parent + "' does not exist!";
            }
            string unit = ((string)master.Element("BASEUNITS") ?? "").Trim();
            if (kind == "STOCKITEM" && unit != "" && !Resolve(master.Element("BASEUNITS"), "UNIT"))
                return "Unit '" + unit + "' does not exist!";

            XElement existing = Find(kind, name);
            master.SetAttributeValue("ACTION", null);
            if (existing == null)
            {
                master.SetAttributeValue("NAME", name);
                masters.Add(master);
                return null;
            }
            foreach (XAttribute attribute in master.Attributes().Where(a => a.Name != "NAME"))
                existing.SetAttributeValue(attribute.Name, attribute.Value);
            foreach (XName tag in master.Elements().Select(e => e.Name).Distinct().ToList())
            {
                existing.Elements(tag).Remove();
                existing.Add(master.Elements(tag));
            }
            // A different first NAME in the name list renames the master, as in Tally.
            existing.SetAttributeValue("NAME", NameList(existing).FirstOrDefault() ?? NameOf(existing));
            altered = true;
            return null;
        }

        /// <summary>
        /// A voucher whose REMOTEID (or GUID) is held alters that voucher; any other is created,
        /// with a new GUID when it has none. The voucher type, ledgers, stock items and units it
        /// names must exist, its debits and credits must match, and a new voucher may not reuse
        /// the number of another of its type.
        /// </summary>
        private string ImportVoucher(XElement voucher, out bool altered)
        {
            altered = false;
            string type = TypeOf(voucher);
            XElement voucherType = Find("VOUCHERTYPE", type);
            if (voucherType == null)
                return "Voucher Type '" + type + "' does not exist!";
            type = NameOf(voucherType);
            voucher.SetElementValue("VOUCHERTYPENAME", type);
            foreach (XElement field in voucher.Descendants().Where(d => !d.HasElements).ToList())
            {
                string tag = field.Name.LocalName, value = field.Value.Trim();
                if (value == "")
                    continue;
                if ((tag == "PARTYLEDGERNAME" || tag == "LEDGERNAME") && !Resolve(field, "LEDGER"))
                    return "Ledger '" + value + "' does not exist!";
                if (tag == "STOCKITEMNAME" && !Resolve(field, "STOCKITEM"))
                    return "Stock Item '" + value + "' does not exist!";
                // A quantity names its unit after the number: " 5 Nos" or "1 Box = 10 Nos".
                Match unit = Regex.Match(value, @"^-?[\d.,]+\s+([^=]+?)\s*(=|$)");
                if ((tag == "ACTUALQTY" || tag == "BILLEDQTY") && unit.Success && Find("UNIT", unit.Groups[1].Value) == null)
                    return "Unit '" + unit.Groups[1].Value + "' does not exist!";
            }

            // Negative amounts are debits. Stock lines count here only at the voucher's top
            // level, as in invoice-view vouchers; vouchers without ledger lines are not weighed.
            List<XElement> lines = voucher.Elements().Where(e => e.Name == "LEDGERENTRIES.LIST" || e.Name == "ALLLEDGERENTRIES.LIST").ToList();
            if (lines.Count > 0)
            {
                decimal debit = 0, credit = 0;
                foreach (XElement line in lines.Concat(voucher.Elements().Where(e => e.Name == "ALLINVENTORYENTRIES.LIST" || e.Name == "INVENTORYENTRIES.LIST")))
                {
                    decimal amount = Amount((string)line.Element("AMOUNT"));
                    if (amount < 0) debit -= amount; else credit += amount;
                }
                if (debit != credit)
                    return "Voucher totals do not match! Dr: " + Text(debit) + " Dr Cr: " + Text(credit) + " Cr Diff: " + Text(Math.Abs(debit - credit)) + (debit > credit ? " Dr" : " Cr");
            }

            string key = ((string)voucher.Attribute("REMOTEID") ?? "").Trim();
            if (key == "")
                key = ((string)voucher.Element("GUID") ?? "").Trim();
            XElement existing = key == "" ? null : vouchers.FirstOrDefault(v => Same((string)v.Element("GUID"), key) || Same((string)v.Attribute("REMOTEID"), key));
            string number = ((string)voucher.Element("VOUCHERNUMBER") ?? "").Trim();
            if (existing == null && number != "" && vouchers.Any(v => Same((string)v.Element("VOUCHERNUMBER"), number) && Same(TypeOf(v), type)))
                return "Voucher Number '" + number + "' already exists!";
            if (key == "")
                key = Guid.NewGuid().ToString() + "-" + (vouchers.Count + 1).ToString("x8");
            voucher.SetAttributeValue("REMOTEID", key);
            voucher.SetAttributeValue("VCHTYPE", type);
            voucher.SetAttributeValue("ACTION", "Create");
            voucher.SetElementValue("GUID", key);
            if (existing != null)
            {
                vouchers[vouchers.IndexOf(existing)] = voucher;
                altered = true;
            }
            else
                vouchers.Add(voucher);
            return null;
        }

        /// <summary>
        /// Tests a collection filter of the forms the connector sends: comparisons "A = B" joined
        /// by "and" and "or" ("and" binds closer). An operand is $Field (attribute, tag or
        /// tag.LIST entries of that name; $Name is the master's name), $$Alias (the other names),
        /// $$String:##Variable (a STATICVARIABLES value) or a text. Texts compare ignoring case,
        /// and an empty value matches nothing.
        /// </summary>
        private static bool Holds(string formula, XElement obj, Dictionary<string, string> variables)
        {
            foreach (string alternative in Regex.Split(formula, @"\s+or\s+", RegexOptions.IgnoreCase))
            {
                bool all = true;
                foreach (string comparison in Regex.Split(alternative, @"\s+and\s+", RegexOptions.IgnoreCase))
                {
                    int equals = comparison.IndexOf('=');
                    List<string> left = equals < 0 ? new List<string>() : Values(comparison.Substring(0, equals), obj, variables);
                    List<string> right = equals < 0 ? new List<string>() : Values(comparison.Substring(equals + 1), obj, variables);
                    all &= left.Any(l => l != "" && right.Any(r => Same(l, r)));
                }
                if (all)
                    return true;
            }
            return false;
        }

        private static List<string> Values(string operand, XElement obj, Dictionary<string, string> variables)
        {
            string x = operand.Trim();
            while (x.StartsWith("$$String:", StringComparison.OrdinalIgnoreCase))
                x = x.Substring("$$String:".Length).Trim();
            if (x.StartsWith("##"))
            {
                string value;
                return new List<string>() { variables.TryGetValue(x.Substring(2), out value) ? value : "" };
            }
            if (x.StartsWith("$$Alias", StringComparison.OrdinalIgnoreCase))
                return NameList(obj).Where(n => !Same(n, NameOf(obj))).ToList();
            if (x.StartsWith("$"))
            {
                string field = x.Substring(1);
                if (Same(field, "Name"))
                    return new List<string>() { NameOf(obj) };
                return obj.Attributes().Where(a => Same(a.Name.LocalName, field)).Select(a => a.Value)
                    .Concat(obj.Elements().Where(e => Same(e.Name.LocalName, field)).Select(e => e.Value))
                    .Concat(obj.Elements().Where(e => Same(e.Name.LocalName, field + ".LIST")).Elements().Where(e => Same(e.Name.LocalName, field)).Select(e => e.Value))
                    .Select(v => v.Trim()).ToList();
            }
            return new List<string>() { x.Trim('"') };
        }

        /// <summary>
        /// Finds the master a field names (by name or alias) and, as Tally keeps a reference
        /// rather than the text, puts the master's own name in the field. False when not held.
        /// </summary>
        private bool Resolve(XElement field, string kind)
        {
            XElement master = Find(kind, field.Value.Replace("\u0004", ""));
            if (master != null)
                field.Value = NameOf(master);
            return master != null;
        }

        private XElement Find(string kind, string name)
        {
            return name.Trim() == "" ? null : masters.FirstOrDefault(m => m.Name.LocalName == kind && (Same(NameOf(m), name) || NameList(m).Any(n => Same(n, name))));
        }

        /// <summary>
        /// The NAME attribute, else a NAME tag, else the first name of LANGUAGENAME.LIST.
        /// </summary>
        private static string NameOf(XElement obj)
        {
            return new[] { (string)obj.Attribute("NAME"), (string)obj.Element("NAME"), NameList(obj).FirstOrDefault() }
                .Select(n => (n ?? "").Trim()).FirstOrDefault(n => n != "") ?? "";
        }

        private static IEnumerable<string> NameList(XElement obj)
        {
            return obj.Elements("LANGUAGENAME.LIST").Elements("NAME.LIST").Elements("NAME").Select(n => n.Value.Trim());
        }

        private static string TypeOf(XElement voucher)
        {
            string type = ((string)voucher.Element("VOUCHERTYPENAME") ?? "").Trim();
            return type != "" ? type : ((string)voucher.Attribute("VCHTYPE") ?? "").Trim();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An amount such as "-1180.00" or "-$10.5 @ 80/$ = -840.00" (the part after "=" is
        /// the home-currency value).
        /// </summary>
        private static decimal Amount(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            if (text.Contains("="))
                text = text.Substring(text.LastIndexOf('=') + 1);
            decimal value;
            return decimal.TryParse(Regex.Replace(text, @"[^0-9.\-]", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? Math.Round(value, 2) : 0;
        }

        private static string Text(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Dates as Tally takes them: yyyyMMdd (its own), dd-MM-yyyy (what the connector sends)
        /// and a few other day-first forms. Null when empty or unreadable.
        /// </summary>
        private static DateTime? ToDate(string text)
        {
            DateTime date;
            string[] formats = { "yyyyMMdd", "dd-MM-yyyy", "d-M-yyyy", "d-MMM-yyyy", "d-MMM-yy", "dd/MM/yyyy", "d/M/yyyy" };
            return DateTime.TryParseExact((text ?? "").Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
        }

        private List<XElement> ReadObjects(string file)
        {
            string path = Path.Combine(dataDir, file);
            if (!File.Exists(path))
                return new List<XElement>();
            return TallyServer.Parse(File.ReadAllText(path, Encoding.UTF8)).Descendants("TALLYMESSAGE").SelectMany(m => m.Elements()).ToList();
        }

        private void WriteObjects(string file, string report, List<XElement> objects)
        {
            File.WriteAllText(Path.Combine(dataDir, file), TallyServer.ToText(TallyServer.ExportEnvelope(report, Company(), objects)), new UTF8Encoding(false));
        }
    }
}
