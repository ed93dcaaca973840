/*
 * Resolves Zoho item and contact ids by asking the local DX tables first and the Zoho list API
 * second, and writes what the API returns back into the local table so later calls are answered
 * locally. It also reads and writes per-organisation BookNameValue settings with a computed
 * default, supplies built-in WhatsApp notification templates and the placeholder tokens they may
 * use, counts WhatsApp messages sent per organisation and module, decides whether a client may use
 * the WhatsApp feature, keeps one marker file per client with pending WhatsApp messages, and
 * caches chart-of-account lists per organisation in memory. Most lookups follow one pattern: query
 * DX with an example object, fall back to an API call or a built-in default on a miss, then store
 * the result.
 */
using ZALDENO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using Utility;

namespace ZALDENO 
{
    public static partial class ZU
    {
        #region ZohoItem
        /// <summary>
        /// Returns the Zoho item id for a name and/or SKU, or "" when neither is given or nothing
        /// matches. The local ZohoItem table is tried first, limited to active rows of the
        /// organisation; only when that finds nothing is the Zoho item list fetched, narrowed in
        /// memory, and the chosen item written back through UpsertItem.
        /// </summary>
        public static string GetItemIdFromName(string ItemName, string SKU, string OrgId, string AuthToken, eZohoApp ZohoApp = eZohoApp.ZohoBooks, int? ClientId = null)
        {
            // With neither key there is nothing to match on, so no query or API call is made.
            if (Validation.zIsNullOrEmpty(ItemName) && Validation.zIsNullOrEmpty(SKU)) return "";

            string ZohoItemId = "";
            // Both keys go into the first query when present; the retries below drop keys when it
            // finds nothing.
            ZohoItem ObjZohoItem = new ZohoItem { OrganizationId = OrgId, eStatus = (int)DbStatus.Active };
            if (!Validation.zIsNullOrEmpty(ItemName)) ObjZohoItem.ItemName = ItemName;
            if (!Validation.zIsNullOrEmpty(SKU)) ObjZohoItem.SKU = SKU;
            List<ZohoItem> zLst = DX.SelectList(ObjZohoItem);

            // When the first lookup finds nothing and a SKU was given, the SKU alone is tried.
            if (zLst.Count == 0 && !Validation.zIsNullOrEmpty(SKU))
            {
                zLst = DX.SelectList(new ZohoItem { SKU = SKU, OrganizationId = OrgId, eStatus = (int)DbStatus.Active });
            }
            // This name-only retry runs only when no SKU was given.
            if (zLst.Count == 0 && !Validation.zIsNullOrEmpty(ItemName) && Validation.zIsNullOrEmpty(SKU))
            {
                zLst = DX.SelectList(new ZohoItem { ItemName = ItemName, OrganizationId = OrgId, eStatus = (int)DbStatus.Active });
            }

            // Local miss: ask Zoho. Because the name is sent as name_contains, the results are
            // filtered again below for an exact, case-insensitive match.
            if (zLst.Count == 0)
            {
                ZOHO.ZPara Para = new ZOHO.ZPara();
                if (!Validation.zIsNullOrEmpty(ItemName)) Para.name_contains = ItemName;
                if (!Validation.zIsNullOrEmpty(SKU)) Para.sku = SKU;
                List<ZOHO.LineItem> lstItems = GetList<ZOHO.ItemList>(Para, OrgId, false, "GetItemIdFromName", AuthToken, 1, 5000, ZohoApp, true, ClientId).items;
                if (!Validation.zIsNullOrEmpty(ItemName))
                {
                    // Exact name match ignoring case, e.g. ItemName "pen" keeps an item named
                    // "PEN" but drops one named "Pen Drive".
                    lstItems = lstItems.Where(o => o.name.ToLower() == ItemName.ToLower()).ToList();
                }
                if (!Validation.zIsNullOrEmpty(SKU))
                {
                    // The SKU narrows the list only when it matches something; if no item has it,
                    // the name matches are kept. Example: two items named "Pen" with SKUs "P1" and
                    // "P2" and SKU "p2" leave only the second; with SKU "P9" both stay and the
                    // first is taken.
                    List<ZOHO.LineItem> lstTemp = lstItems.Where(o => o.sku.ToLower() == SKU.ToLower()).ToList();
                    if (lstTemp.Count > 0) lstItems = lstTemp;
                }
                if (lstItems.Count > 0)
                {
                    // The first remaining item wins when several are left.
                    ZohoItemId = lstItems[0].item_id;
                    // No OrgId is passed, so the stored row takes its OrganizationId from the API
                    // item itself.
                    UpsertItem(lstItems[0]);
                }
            }
            else if (zLst.Count > 0) ZohoItemId = zLst[zLst.Count - 1].ZohoItemId;
            // "" here means neither the local table nor the API produced a match.
            return ZohoItemId;
        }

        /// <summary>
        /// Maps a composite item onto a ZohoItem row keyed by composite_item_id; an empty OrgId
        /// falls back to the organisation carried on the item, and eStatus is written as the
        /// literal 1.
        /// </summary>
        public static void UpsertItem(ZOHO.CompositeItem objCompositeItem, string OrgId = "")
        {
            UpsertItem(new ZohoItem
            {
                ItemName = objCompositeItem.name,
                SKU = objCompositeItem.sku,
                OrganizationId = Validation.zIsNullOrEmpty(OrgId) ? objCompositeItem.OrganizationId : OrgId,
                ZohoItemId = objCompositeItem.composite_item_id,
                eStatus = 1
            });
        }

        /// <summary>
        /// Same mapping for a line item, keyed by item_id; GetItemIdFromName uses it to store the
        /// item it found through the API.
        /// </summary>
        public static void UpsertItem(ZOHO.LineItem objLineItem, string OrgId = "")
        {
            UpsertItem(new ZohoItem
            {
                ItemName = objLineItem.name,
                SKU = objLineItem.sku,
                OrganizationId = Validation.zIsNullOrEmpty(OrgId) ? objLineItem.OrganizationId : OrgId,
                ZohoItemId = objLineItem.item_id,
                eStatus = 1
            });
        }
        /// <summary>
        /// Insert-or-update keyed on ZohoItemId alone, without an organisation filter. On a match
        /// the local primary key ItemId is copied from the first found row so the update targets
        /// that row; otherwise a new row is inserted. Both writes go through the async DX calls,
        /// whose results are not waited on here.
        /// </summary>
        public static void UpsertItem(ZohoItem objZohoItem)
        {
            List<ZohoItem> zLst = DX.SelectList(new ZohoItem { ZohoItemId = objZohoItem.ZohoItemId });
            if (zLst.Count > 0)
            {
                objZohoItem.ItemId = zLst[0].ItemId;
                DX.UpdateAsync(objZohoItem);
            }
            else DX.InsertAsync(objZohoItem);
        }
        #endregion

        #region ZohoContact
        /// <summary>
        /// Returns a Zoho contact id for a name, first from the local ZohoContact table, then from
        /// a Zoho contact search. Every contact the search returns is upserted locally, and the id
        /// returned is that of the last contact in the results; with no local row and no results it
        /// returns "".
        /// </summary>
        public static string GetContactIdFromName(string ContactName, string OrgId, string AuthToken, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
        {
            string ZohoContactId = "";
            // This filter has no eStatus, so rows of any status match; the first one found is
            // used.
            List<ZohoContact> zLst = DX.SelectList(new ZohoContact { ContactName = ContactName, OrganizationId = OrgId });
            if (zLst.Count == 0)
            {
                // The name is sent as search_text; nothing below checks that a result's name
                // equals ContactName.
                ZOHO.ContactList ContactResponce = GetList<ZOHO.ContactList>(new ZOHO.ZPara { search_text = ContactName }, OrgId, false, "GetContactIdFromName", AuthToken, 1, 5000, ZohoApp);
                if (ContactResponce.contacts.Count > 0)
                {
                    foreach (var item in ContactResponce.contacts)
                    {
                        // Contacts without a contact_name are stored under their company_name.
                        ZohoContact objZohoContact = new ZohoContact { OrganizationId = item.OrganizationId, ContactName = Validation.zIsNullOrEmpty(item.contact_name) ? item.company_name : item.contact_name, ZohoContactId = item.contact_id, eStatus = (int)DbStatus.Active };
                        // The existing-row check uses the contact id and the organisation carried
                        // on the API contact, not OrgId; zLst is reused and no longer holds the
                        // name lookup.
                        zLst = DX.SelectList(new ZohoContact { ZohoContactId = item.contact_id, OrganizationId = item.OrganizationId });
                        if (zLst.Count > 0)
                        {
                            // Copying the local ContactId makes the update hit the existing row.
                            objZohoContact.ContactId = zLst[0].ContactId;
                            DX.UpdateAsync(objZohoContact);
                        }
                        else
                        {
                            // New contacts are inserted with the synchronous DX.Insert, while
                            // updates above use DX.UpdateAsync.
                            DX.Insert(objZohoContact);
                        }
                        // Overwritten on every pass, so the last contact wins: with results A, B,
                        // C the id of C is returned.
                        ZohoContactId = item.contact_id;
                    }
                }
            }
            else ZohoContactId = zLst[0].ZohoContactId;
            return ZohoContactId;
        }
        #endregion

        #region BookNameValue
        /// <summary>
        /// Reads one setting for this name id, value id, organisation and client. On a miss it
        /// computes the default, stores it when non-empty and returns it, so an empty result means
        /// there was neither a stored value nor a default.
        /// </summary>
        public static string GetBookNameValue(eBookNameValue BookNameId, string BookValueId, string OrgId, int? ClientId)
        {
            DataTable dt = DX.Select(new BookNameValue { BookNameId = (int)BookNameId, BookValueId = BookValueId, OrgId = OrgId, ClientId = ClientId }, new BookNameValue { BookValue = string.Empty });
            // Only the first matching row is read.
            if (dt.Rows.Count > 0) return dt.Rows[0][CS.BookValue].ToString();
            else
            {
                string DefaultBookValue = GetDefaultBookNameValue(BookNameId, OrgId, ClientId);
                // The default is saved with an empty BookValueId, not with the BookValueId that
                // was asked for.
                if (!Validation.zIsNullOrEmpty(DefaultBookValue)) SetBookNameValue(BookNameId, "", DefaultBookValue, OrgId, ClientId);
                return DefaultBookValue;
            }
        }
        /// <summary>
        /// Upsert of one setting keyed by name id, value id, organisation and client: an existing
        /// row's BookNameValueId is copied in so DX.Update changes that row, otherwise DX.Insert
        /// adds one. Any exception is swallowed and reported as false; true means the write call
        /// returned.
        /// </summary>
        public static bool SetBookNameValue(eBookNameValue BookNameId, string BookValueId, string BookValue, string OrgId, int? ClientId)
        {
            try
            {
                DataTable dt = DX.Select(new BookNameValue { BookNameId = (int)BookNameId, BookValueId = BookValueId, OrgId = OrgId, ClientId = ClientId }, new BookNameValue { BookNameValueId = 0 });
                BookNameValue objBookNameValue = new BookNameValue { BookNameId = (int)BookNameId, BookValueId = BookValueId, OrgId = OrgId, BookValue = BookValue, ClientId = ClientId };
                if (dt.Rows.Count > 0)
                {
                    // The key of the first matching row is converted with zToInt and placed on the
                    // object to update.
                    objBookNameValue.BookNameValueId = dt.Rows[0][CS.BookNameValueId].zToInt();
                    DX.Update(objBookNameValue);
                }
                else
                {
                    DX.Insert(objBookNameValue);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Computes a fallback value for a setting. Only eBookNameValue.ItemAccountId has a rule;
        /// every other value returns an empty string.
        /// </summary>
        public static string GetDefaultBookNameValue(eBookNameValue NameValue, string OrgId, int? ClientId = null)
        {
            var ResultId = string.Empty;
            switch (NameValue)
            {
                case eBookNameValue.ItemAccountId:
                    try
                    {
                        // Fetched with an empty auth token, so GetList resolves the credentials of
                        // ClientId (the signed-in client when none is given).
                        List<ZOHO.ChartOfAccount> chartOfAccounts = GetList<ZOHO.ChartOfAccountList>(new ZOHO.ZPara(), OrgId, false, "", string.Empty, ClientId: ClientId).chartofaccounts;
                        // The account is matched by exact, case-sensitive name and the first match
                        // is used. With no such account _Accounts[0] throws and the empty catch
                        // leaves ResultId empty; a failed fetch ends the same way.
                        List<ZOHO.ChartOfAccount> _Accounts = chartOfAccounts.Where(O => O.account_name == "Cost of Goods Sold").ToList();
                        ResultId = _Accounts[0].account_id;
                    }
                    catch { }
                    break;
            }
            return ResultId;
        }
        #endregion

        #region Notification
        /// <summary>
        /// Returns the stored active template for this organisation, module and notification id,
        /// taking the first row when several match, else the built-in default for the module.
        /// </summary>
        public static ZohoNotificationText GetNotificationText(string OrgId, eModule Module, int? ZohoNotificationId)
        {
            List<ZohoNotificationText> lst = DX.SelectList(new ZohoNotificationText { ZohoNotificationId = ZohoNotificationId, OrganizationId = OrgId, eModule = (int)Module, eStatus = (int)DbStatus.Active });
            if (lst.Count > 0) return lst[0];
            else return GetDefaultNotificationText(Module);
        }
        /// <summary>
        /// Builds the built-in template for a module: message text with ##Prefix_field## tokens,
        /// where the prefix names the module (Inv_ for invoices, Est_ for quotes and so on), plus
        /// the recipient kind. Asterisks around a token mark it as WhatsApp bold text. A module
        /// with no case here returns an object with neither property set.
        /// </summary>
        public static ZohoNotificationText GetDefaultNotificationText(eModule Module)
        {
            ZohoNotificationText objZohoNotification = new ZohoNotificationText();
            switch (Module)
            {
                case eModule.customer:
                    objZohoNotification.NotificationText = "Welcome Aboard Dear *##CU_contact_name##*,\r\nThank you for becoming our valuable customer.\r\nWe appreciate you for choosing us as your business partner!";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.invoices:
                    objZohoNotification.NotificationText = "Dear *##Inv_customer_name##*,\r\nThank you for the Business,\r\nYour invoice *##Inv_invoice_number##* is created for the amount of INR *##Inv_total##* on *##Inv_date##*.\r\nClick on the link below to view, print or download the invoice.\r\nFor the good business we request you to pay the due on time.\r\n\r\n##Inv_Link##";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.quotes:
                    objZohoNotification.NotificationText = "Dear *##Est_customer_name##*,\r\nFind the requested Estimate of Number *##Est_estimate_number##* shared in the link below.\r\nNote that the price mentioned in the estimate is valid till *##Est_expiry_date##*\r\nTo receive the goods/service on time make sure to accept the Quote and share us the SO with reference to estimate.\r\n\r\n##Est_Link##";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.salesorders:
                    objZohoNotification.NotificationText = "Dear *##SO_customer_name##*\r\nThank you for the order.\r\nPlease take the note of Sales Order *##SO_salesorder_number##* raised against the PO.\r\nWe request to pay the amount as mentioned in the Salesorder.\r\nWe will raise the invoice once the order is fulfilled and Payments have been clear from your end.\r\nIt was great doing business with you.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.paymentsreceived:
                    // The symbol and amount tokens sit back to back, so a symbol "₹" and amount
                    // "500" print as "₹500".
                    objZohoNotification.NotificationText = "You Just Made Our Day.\r\nDear *##Rec_customer_name##*,\r\nTotal Amount of *##Rec_currency_symbol####Rec_amount##* Is Received For Invoice *##Rec_InvoiceNo##*.\r\nThank You For Your Payment.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.creditnotes:
                    objZohoNotification.NotificationText = "Dear *##CN_customer_name##*\r\nCredit has been issued with the amount of *##CN_total##* against the Invoice Number *##CN_invoice_number##*\r\nPlease make a note of the Credit No *##CN_creditnote_number##* for the reference.\r\n\r\nThank You.\r\nLooking Forward to do Business With You in the Future.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
                case eModule.vendors:
                    objZohoNotification.NotificationText = "Welcome Aboard Dear *##VE_contact_name##*,\r\nThank you for becoming our valuable vendor.\r\nWe would like to be your business partner!";
                    // Vendor-side modules address the vendor; delivery challans below go to the
                    // customer again.
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Vendor;
                    break;
                case eModule.purchaseorders:
                    objZohoNotification.NotificationText = "Dear *##PO_vendor_name##*\r\nPlease take the note of Purchase Order *##PO_purchaseorder_number##* raised.\r\nWe request to fulfill the order as soon as possible.\r\nIt was great doing business with you.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Vendor;
                    break;
                case eModule.paymentsmade:
                    // Same back-to-back symbol and amount tokens as the payment-received text.
                    objZohoNotification.NotificationText = "Dear *##Pay_vendor_name##*,\r\nWe have made payment of *##Pay_currency_symbol####Pay_amount##*.\r\nPlease confirm the same from your end.\r\nIt was nice doing business with you.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Vendor;
                    break;
                case eModule.bills:
                    objZohoNotification.NotificationText = "Dear *##Bill_vendor_name##*\r\nWe have received Bill *##Bill_bill_number##* with the amount *##Bill_total##*.\r\nIt was great doing business with you.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Vendor;
                    break;
                case eModule.vendorcredits:
                    objZohoNotification.NotificationText = "Dear *##VC_vendor_name##*\r\nVendor Credit *##VC_vendor_credit_number##* is received with the amount of *##VC_total##* against the Bill Number *##VC_bill_number##*.\r\n\r\nThank You.\r\nLooking Forward to do Business With You in the Future.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Vendor;
                    break;
                case eModule.deliverychallans:
                    objZohoNotification.NotificationText = "Dear *##DC_customer_name##*,\r\nYour Delivery Challans *##DC_deliverychallan_number##* is created on *##DC_date##*.";
                    objZohoNotification.eWhatsAppSendTo = (long)WhatsAppSendTo.Customer;
                    break;
            }
            return objZohoNotification;
        }

        /// <summary>
        /// Lists the tokens a template for the module may use, each as a display label (Name) and
        /// the literal token (Value). Document modules build their tokens from ZPrifix, while
        /// customer, vendor, payments received and payments made write theirs out in full; a module
        /// with no case gets an empty list.
        /// </summary>
        public static List<NameValue> GetWhatsAppPlaceHolder(eModule Module)
        {
            List<NameValue> lstPlaceHolder = new List<NameValue>();
            // ZPrifix is "##", then the text BU.GetEnumDescriptionValue returns for the module and
            // 2, then "_"; a text X gives "##X_" and an invoice number token
            // "##X_invoice_number##". For these tokens to line up with the default templates, that
            // text has to equal their prefix, such as Inv for invoices.
            string ZPrifix = "##" + BU.GetEnumDescriptionValue(Module, 2) + "_";
            switch (Module)
            {
                case eModule.customer:
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = "##CU_contact_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "GST No", Value = "##CU_gst_no##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Receivable Amount", Value = "##CU_outstanding_receivable_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Final Receivable Amount", Value = "##CU_final_receivable_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Id", Value = "##CU_contact_id##" });
                    break;
                case eModule.vendors:
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Name", Value = "##VE_contact_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "GST No", Value = "##VE_gst_no##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payable Amount", Value = "##VE_outstanding_payable_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Id", Value = "##VE_contact_id##" });
                    break;
                case eModule.invoices:
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice No", Value = ZPrifix + "invoice_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice due_date", Value = ZPrifix + "due_date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Link", Value = ZPrifix + "Link##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice Id", Value = ZPrifix + "invoice_id##" });
                    // Invoices also offer the customer's receivable amount, using the CU_ prefix
                    // instead of ZPrifix.
                    lstPlaceHolder.Add(new NameValue { Name = "Receivable Amount", Value = "##CU_outstanding_receivable_amount##" });
                    break;
                case eModule.quotes:
                    lstPlaceHolder.Add(new NameValue { Name = "Estimate No", Value = ZPrifix + "estimate_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Estimate Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Expiry Date", Value = ZPrifix + "expiry_date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Link", Value = ZPrifix + "Link##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Estimate Id", Value = ZPrifix + "estimate_id##" });
                    break;
                case eModule.salesorders:
                    lstPlaceHolder.Add(new NameValue { Name = "Salesorder No", Value = ZPrifix + "salesorder_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Salesorder Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Salesorder Id", Value = ZPrifix + "salesorder_id##" });
                    break;
                case eModule.paymentsreceived:
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = "##Rec_customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Number", Value = "##Rec_payment_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Date", Value = "##Rec_date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Reference Number", Value = "##Rec_reference_number##" });
                    // Currency symbol and amount are separate tokens, which the default receipt
                    // template places side by side.
                    lstPlaceHolder.Add(new NameValue { Name = "Currency Symbol", Value = "##Rec_currency_symbol##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount", Value = "##Rec_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Mode", Value = "##Rec_payment_mode##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice Number", Value = "##Rec_InvoiceNo##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Description", Value = "##Rec_description##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Id", Value = "##Rec_payment_id##" });
                    break;
                case eModule.creditnotes:
                    lstPlaceHolder.Add(new NameValue { Name = "CreditNote No", Value = ZPrifix + "creditnote_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "CreditNote Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Creditnote Id", Value = ZPrifix + "creditnote_id##" });
                    break;
                case eModule.purchaseorders:
                    lstPlaceHolder.Add(new NameValue { Name = "Purchaseorder No", Value = ZPrifix + "purchaseorder_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Purchaseorder Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Name", Value = ZPrifix + "vendor_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Terms", Value = ZPrifix + "payment_terms_label##" });
                    // A second "Customer Name" label maps to delivery_customer_name, so purchase
                    // orders offer both a vendor and a delivery customer name.
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "delivery_customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Purchaseorder Id", Value = ZPrifix + "purchaseorder_id##" });
                    break;
                case eModule.paymentsmade:
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Name", Value = "##Pay_vendor_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount", Value = "##Pay_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Number", Value = "##Pay_payment_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Currency Symbol", Value = "##Pay_currency_symbol##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Reference Number", Value = "##Pay_reference_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Mode", Value = "##Pay_payment_mode##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Bill Number", Value = "##Pay_BillNo##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Id", Value = "##Pay_payment_id##" });
                    break;
                case eModule.bills:
                    lstPlaceHolder.Add(new NameValue { Name = "Bill No", Value = ZPrifix + "bill_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Bill Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Name", Value = ZPrifix + "vendor_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount_amount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Payment Terms", Value = ZPrifix + "payment_terms_label##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Bill Id", Value = ZPrifix + "bill_id##" });
                    break;
                case eModule.vendorcredits:
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Credit Number", Value = ZPrifix + "vendor_credit_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Credit Date", Value = ZPrifix + "date##" });
                    // The "Order Number" label maps to the reference_number field.
                    lstPlaceHolder.Add(new NameValue { Name = "Order Number", Value = ZPrifix + "reference_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Name", Value = ZPrifix + "vendor_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Bill No", Value = ZPrifix + "bill_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Vendor Credit Id", Value = ZPrifix + "vendor_credit_id##" });
                    break;
                case eModule.deliverychallans:
                    lstPlaceHolder.Add(new NameValue { Name = "Delivery Challans Number", Value = ZPrifix + "deliverychallan_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Delivery Challans Date", Value = ZPrifix + "date##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Reference Number", Value = ZPrifix + "reference_number##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Customer Name", Value = ZPrifix + "customer_name##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Invoice Number", Value = ZPrifix + "InvoiceNo##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Currency Symbol", Value = ZPrifix + "currency_symbol##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Sub Total", Value = ZPrifix + "sub_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Total Amount", Value = ZPrifix + "total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Tax Amount", Value = ZPrifix + "tax_total##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Discount Amount", Value = ZPrifix + "discount##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Amount In Words", Value = ZPrifix + "AmountInWord##" });
                    lstPlaceHolder.Add(new NameValue { Name = "Delivery Challan Id", Value = ZPrifix + "deliverychallan_id##" });
                    break;
            }
            return lstPlaceHolder;
        }

        /// <summary>
        /// Starts the count update on a new thread and returns at once; the caller does not wait
        /// for it and does not see its exceptions.
        /// </summary>
        public static void IncreaseWhatsAppSentCount(string OrgId, eModule Module)
        {
            new Thread(new ThreadStart(() => IncreaseWhatsAppSentCountThread(OrgId, Module))).Start();
        }
        /// <summary>
        /// Adds one to the WhatsApp sent counter of an organisation and module. The lookup matches
        /// on organisation and module only, whatever the notification id or status, and updates the
        /// first row found. With no row, one is created from the module's default template with
        /// SentCount 1, so the first message is counted too.
        /// </summary>
        public static void IncreaseWhatsAppSentCountThread(string OrgId, eModule Module)
        {
            // Without an organisation there is no row to count against, so nothing is written.
            if (Validation.zIsNullOrEmpty(OrgId)) return;
            ZohoNotificationText objZohoNotificationText = new ZohoNotificationText { OrganizationId = OrgId, eModule = (int)Module };
            List<ZohoNotificationText> zLst = DX.SelectList(objZohoNotificationText);
            if (zLst.Count == 0)
            {
                ZohoNotificationText objZohoNotificationTextDefault = GetDefaultNotificationText(Module);
                objZohoNotificationText.NotificationText = objZohoNotificationTextDefault.NotificationText;
                objZohoNotificationText.eWhatsAppSendTo = objZohoNotificationTextDefault.eWhatsAppSendTo;
                objZohoNotificationText.SentCount = 1;
                DX.InsertAsync(objZohoNotificationText);
            }
            else
            {
                objZohoNotificationText.ZohoNotificationId = zLst[0].ZohoNotificationId;
                // The new count is the stored value plus one, e.g. 41 becomes 42.
                objZohoNotificationText.SentCount = zLst[0].SentCount + 1;
                DX.UpdateAsync(objZohoNotificationText);
            }
        }

        /// <summary>
        /// Decides whether a client may send WhatsApp messages, returning false with a message in
        /// ErrorMsg when not; ErrorMsg is left as passed in when access is allowed. Checks run in
        /// order: the client exists and is not deleted, the client is active, then its authority
        /// rows grant the feature.
        /// </summary>
        public static bool IsAllowedWAAuthority(int ClientId, ref string ErrorMsg)
        {
            List<Client> zClientList = DX.SelectList(new Client { ClientId = ClientId });
            // A deleted client gets the same answer as a missing one, not the disabled-account
            // message.
            if (zClientList.Count == 0 || zClientList[0].eStatus == (int)DbStatus.Delete)
            {
                ErrorMsg = "Provided Client does not Exits.";
                return false;
            }
            else if (zClientList[0].eStatus != (int)DbStatus.Active)
            {
                ErrorMsg = "Oops, Your Account Disabled. Please Contact Service Provider.";
                return false;
            }

            // Fetches this client's authority rows for WhatsAppIntegration with view permission;
            // with no rows the client keeps the "no Permission for this Software" message below.
            DataTable Dt = DX.Select(new ClientAuthority { ClientId = ClientId, eAuthority = (int)eAuthority.WhatsAppIntegration, IsAllowView = true }, new ClientAuthority { eAuthority = 0, ExpiryDate = DateTime.Now });

            // The stored client record is copied into a ClientLogin so it can be passed to
            // BU.IsAllowedAuthority.
            ClientLogin objClientLogin = new ClientLogin
            {
                ClientId = zClientList[0].ClientId.Value,
                ClientName = zClientList[0].ClientName,
                DesignationId = zClientList[0].DesignationId.Value,
                eDisplayReport = zClientList[0].eDisplayReport,
                LastDisplayReport = zClientList[0].LastDisplayReport
            };

            bool isAllowedAuthority = false;
            string _ErrorMsg = "You have no Permission for this Software.";
            if (Dt.Rows.Count > 0)
            {
                // With rows present, the outcome rests on BU.IsAllowedAuthority asked about
                // eAuthority.BooksWhatsApp; a refusal switches the message to "not Authorized".
                isAllowedAuthority = BU.IsAllowedAuthority(Dt, eAuthority.BooksWhatsApp, objClientLogin, true);
                if (!isAllowedAuthority) _ErrorMsg = "You are not Authorized to access this feature";
            }

            if (!isAllowedAuthority)
            {
                ErrorMsg = _ErrorMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps one marker file named ClientId.txt for each client that the
        /// qry_Pending_WhatsAppMsg_Client query reports, under Upload, the WhatsAppMsgFile folder
        /// and PendingWAClientId below the application root. A new client gets a file holding the
        /// current time; an existing file is left untouched so its time is kept; files of clients
        /// the query no longer reports are deleted.
        /// </summary>
        public static void CheckPendingWA()
        {
            string PendingWAFilePath = Path.Combine(HttpRuntime.AppDomainAppPath, "Upload/" + eFolder.WhatsAppMsgFile + "/PendingWAClientId/");
            // Creating the folder first lets GetFiles run on first use.
            if (!Directory.Exists(PendingWAFilePath)) Directory.CreateDirectory(PendingWAFilePath);
            // Only .txt files directly in the folder take part.
            List<string> PendingWAFiles = Directory.GetFiles(PendingWAFilePath, "*.txt", SearchOption.TopDirectoryOnly).ToList();
            DataTable dtSendWhatsAppMsg = DX.Select(new Query(), eSP.qry_Pending_WhatsAppMsg_Client);
            for (int i = 0; i < dtSendWhatsAppMsg.Rows.Count; i++)
            {
                // Rows with an empty ClientId are skipped.
                if (!Validation.zIsNullOrEmpty(dtSendWhatsAppMsg.Rows[i][CS.ClientId]))
                {
                    string FileName = dtSendWhatsAppMsg.Rows[i][CS.ClientId].ToString() + ".txt";
                    // The folder path ends in "/", so every listed path ends in "/ClientId.txt";
                    // matching with the slash keeps client 12 from matching the file 112.txt.
                    List<string> lst = PendingWAFiles.Where(o => o.EndsWith("/" + FileName)).ToList();
                    // No file yet: create one stamped with the current time in CS.ddMMyyyyHHmmss
                    // format. Otherwise the file is taken off the list so it survives the cleanup
                    // below.
                    if (lst.Count == 0) File.WriteAllText(PendingWAFilePath + FileName, DateTime.Now.ToString(CS.ddMMyyyyHHmmss));
                    else PendingWAFiles.Remove(lst[0]);
                }
            }
            // Whatever is left in the list belongs to clients the query no longer reports.
            if (PendingWAFiles.Count > 0)
            {
                foreach (string item in PendingWAFiles)
                {
                    FileInfo fi = new FileInfo(item);
                    // The path is rebuilt from the folder and the file name and checked before
                    // deleting.
                    if (File.Exists(PendingWAFilePath + fi.Name)) File.Delete(PendingWAFilePath + fi.Name);
                }
            }
        }
        #endregion

        #region ZOHO.ChartOfAccountList
        /// <summary>
        /// Returns the chart of accounts for an organisation from the in-memory
        /// lstChartOfAccountLocal, which holds the accounts of all organisations together. On a
        /// miss it fetches from Zoho, replaces that organisation's entries with the result and
        /// returns the fetched list.
        /// </summary>
        public static List<ZOHO.ChartOfAccount> GetChartOfAccountLocalList(string OrgId, eZohoApp ZohoApp = eZohoApp.ZohoBooks, int? ClientId = null)
        {
            // On a hit the caller gets a new list, though the account objects in it are shared
            // with the cache.
            List<ZOHO.ChartOfAccount> lst = lstChartOfAccountLocal.Where(o => o.OrganizationId == OrgId).ToList();
            // An organisation whose fetch came back empty leaves nothing cached, so every call for
            // it goes to Zoho again.
            if (lst.Count > 0) return lst;
            else
            {
                List<ZOHO.ChartOfAccount> items = GetList<ZOHO.ChartOfAccountList>(new ZOHO.ZPara(), OrgId, false, "ZU.GetAccountId", "", 0, 5000, ZohoApp, true, ClientId).chartofaccounts;
                // A new list without this organisation's accounts is built and assigned back
                // rather than edited in place, then the fresh accounts are appended.
                lstChartOfAccountLocal = lstChartOfAccountLocal.Where(o => o.OrganizationId != OrgId).ToList();
                lstChartOfAccountLocal.AddRange(items);
                // On a miss the fetched list itself is returned, and its items are now also held
                // in the cache.
                return items;
            }
        }
        #endregion
    }
}
