/*
 * Builds and sends request-for-quote emails and notifications, and provides helpers for typed
 * input fields. SendRFQMailToVendor and SendRFQApprovedNotifyAndMail both load the RFQMail.html
 * frame and put a stored template's body into ##RFQMailDetail##. They fill organization, client,
 * RFQ and module placeholders through RFQReplacePlaceholder, then insert per-recipient item HTML
 * at ##RFQItem## before calling SendMail. The vendor mail carries three response links from
 * GetRFQVendorResponseURL, and the approval mail renders attachment values through
 * GetRFQVendorResponseAttachmentLink. SetDataTypeToTextBox sets up a TextBox for an
 * eFieldDataType, and ValideDataFromTextBox checks the same types on the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Utility;
using ZALDENO.ValidationW;

namespace ZALDENO {
    public partial class BU {

        /// <summary>
        /// Sends one mail per vendor contact per RFQ. lstRFQ is changed in place: an RFQ is removed
        /// when its MailTemplateId is null or 0, or matches no stored template, so afterwards the
        /// caller's list holds only the RFQs that went on to the mail step. MailMessage is reset
        /// before each SendMail call. On return it holds the outcome of the last mail sent, or its
        /// incoming value if nothing was sent.
        /// </summary>
        public static void SendRFQMailToVendor(List<RFQ> lstRFQ, int? ClientId, string OrganizationId, ref string MailMessage) {

            // Templates loaded so far, so RFQs that share a MailTemplateId cause only one template
            // query.
            List<MailTemplate> lstMT = new List<MailTemplate>();
            Boolean IsRemoveTemplateWaitingForRFQMail = true;
            // Enumerates a copy because the loop removes entries from lstRFQ itself; removing
            // while enumerating the original list would throw InvalidOperationException.
            foreach (RFQ objRFQ in lstRFQ.ToList()) {
                // Reset for each RFQ; it becomes false only when the template is already cached or
                // is found by the query below.
                IsRemoveTemplateWaitingForRFQMail = true;
                if (objRFQ.MailTemplateId.HasValue && objRFQ.MailTemplateId != 0) {
                    // On a cache miss the template is queried by id and the first match is kept; a
                    // cache hit (the else branch) also marks the RFQ as sendable.
                    if (lstMT.Where(o => o.MailTemplateId == objRFQ.MailTemplateId).ToList().Count == 0) {
                        List<MailTemplate> lst = DX.SelectList<MailTemplate>(new MailTemplate { MailTemplateId = objRFQ.MailTemplateId });
                        if (lst.Count > 0) {
                            IsRemoveTemplateWaitingForRFQMail = false;
                            lstMT.Add(lst[0]);
                        }
                    } else IsRemoveTemplateWaitingForRFQMail = false;
                }

                // An RFQ with no usable template is dropped here, so the second pass never looks
                // up a missing template.
                if (IsRemoveTemplateWaitingForRFQMail)
                    lstRFQ.Remove(objRFQ);
            }

            // When no RFQ is left, no template file, organization or client data is read.
            if (lstRFQ.Count > 0) {
                // The HTML frame is read once and reused for every RFQ and recipient; string
                // Replace returns new strings, so this text stays unchanged.
                String Template = File.ReadAllText(HttpContext.Current.Server.MapPath("/EmailTemplate/RFQMail.html"));
                DataTable dtOrganization = DX.Select(new Query { OrganizationId = OrganizationId }, eSP.qry_ZohoOrganization);
                // A null ClientId is queried as 0. RFQReplacePlaceholder uses only the first
                // client and blanks the client placeholders when this list is empty.
                List<Client> lstClient = DX.SelectList<Client>(new Client { ClientId = ClientId.HasValue ? ClientId : 0 });

                // First pass: each distinct contact id across all RFQs is resolved once, and
                // lstSelectedContactId prevents repeat lookups.
                List<String> lstSelectedContactId = new List<String>();
                List<ZALDENO.ZOHO.Contact> lstContact = new List<ZALDENO.ZOHO.Contact>();
                foreach (RFQ objRFQ in lstRFQ) {
                    foreach (RFQVendorMail objRFQVendorMail in objRFQ.lstRFQVendorMail) {

                        // Entries with a TestMailId skip the lookup; the second pass sends their
                        // mail straight to that address.
                        if (Validation.zIsNullOrEmpty(objRFQVendorMail.TestMailId)) {
                            if (!lstSelectedContactId.Contains(objRFQVendorMail.ZohoContactId)) {
                                ZALDENO.ZOHO.Contact objContact = ZU.Get<ZALDENO.ZOHO.Contact>(objRFQVendorMail.ZohoContactId, OrganizationId, false, "ZBRFQ", "", eZohoApp.ZohoBooks, true);
                                // A contact returned with an empty ErrorMessage is used as is.
                                // Otherwise the ZohoContact rows with eStatus 1 are tried. A
                                // contact found in neither place is left out, so that vendor gets
                                // no mail.
                                if (Validation.zIsNullOrEmpty(objContact.ErrorMessage)) {
                                    lstSelectedContactId.Add(objRFQVendorMail.ZohoContactId);
                                    lstContact.Add(objContact);
                                } else {
                                    List<ZohoContact> lst = DX.SelectList<ZohoContact>(new ZohoContact { ZohoContactId = objRFQVendorMail.ZohoContactId, eStatus = 1 });
                                    if (lst.Count > 0) {
                                        lstSelectedContactId.Add(objRFQVendorMail.ZohoContactId);
                                        // Only the id and email are filled, which is all the
                                        // second pass reads.
                                        lstContact.Add(new ZALDENO.ZOHO.Contact { contact_id = lst[0].ZohoContactId, email = lst[0].Email });
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: builds the subject and body for each RFQ and sends them to its
                // recipients.
                foreach (RFQ objRFQ in lstRFQ) {
                    // Indexing [0] cannot miss, because the first loop removed every RFQ whose
                    // template was not added to lstMT.
                    MailTemplate objMT = lstMT.Where(o => o.MailTemplateId == objRFQ.MailTemplateId).ToList()[0];
                    // Per-RFQ copy of the frame, so placeholders filled for one RFQ do not carry
                    // into the next.
                    String MailBodytemp = Template;
                    MailBodytemp = MailBodytemp.Replace("##RFQMailDetail##", objMT.MailBody);
                    String MailSubject = objMT.MailSubject;

                    // Subject and body are filled before the item HTML exists. The subject gets
                    // RemoveHasTag now, while the body waits until ##RFQItem## has been replaced
                    // for each recipient.
                    RFQReplacePlaceholder(objRFQ, dtOrganization, lstClient, OrganizationId, ClientId, ref MailSubject, ref MailBodytemp);
                    MailSubject = RemoveHasTag(MailSubject);

                    // lstContactId removes duplicates within this RFQ, so a contact on several
                    // item lines gets a single mail. Test-mail entries are not deduplicated, and
                    // each one adds a recipient.
                    List<String> lstContactId = new List<String>();
                    List<ZALDENO.ZOHO.Contact> lstVendorMailToSend = new List<ZALDENO.ZOHO.Contact>();
                    foreach (RFQVendorMail objRFQVendorMail in objRFQ.lstRFQVendorMail) {
                        if (Validation.zIsNullOrEmpty(objRFQVendorMail.TestMailId)) {
                            if (!lstContactId.Contains(objRFQVendorMail.ZohoContactId)) {
                                List<ZALDENO.ZOHO.Contact> lst = lstContact.Where(o => o.contact_id == objRFQVendorMail.ZohoContactId).ToList();
                                if (lst.Count > 0) {
                                    lstVendorMailToSend.Add(lst[0]);
                                    lstContactId.Add(objRFQVendorMail.ZohoContactId);
                                }
                            }
                        } else {
                            lstVendorMailToSend.Add(new ZALDENO.ZOHO.Contact { contact_id = objRFQVendorMail.ZohoContactId, email = objRFQVendorMail.TestMailId });
                        }
                    }

                    foreach (ZALDENO.ZOHO.Contact objContact in lstVendorMailToSend) {
                        String ListItemhtml = "<table style='width: 100%; margin-top: 15px;border-collapse: collapse;'>";

                        // Collects every line addressed to this contact, so one mail lists all
                        // items asked of them. For example, a contact on 3 lines gets one mail
                        // with 3 table rows.
                        List<RFQVendorMail> lstVM = objRFQ.lstRFQVendorMail.Where(o => o.ZohoContactId == objContact.contact_id).ToList();

                        foreach (RFQVendorMail objRFQVendorMail in lstVM) {
                            ListItemhtml += "<tr><td><div class='divProperty'>";

                            // The quantity is a number and is written unencoded. Field names and
                            // values below are HTML-encoded, and fields with empty values are
                            // skipped.
                            if (objRFQVendorMail.Quantity.HasValue)
                                ListItemhtml += "<div class='divItemCFDetail'><strong>Qty:</strong>" + objRFQVendorMail.Quantity + "</div>";

                            foreach (RFQItemCF objRFQItemCF in objRFQVendorMail.lstRFQItemCF) {
                                if (!Validation.zIsNullOrEmpty(objRFQItemCF.Value)) {
                                    ListItemhtml += "<div class='divItemCFDetail'><strong>" + HttpUtility.HtmlEncode(objRFQItemCF.Name) + ":</strong>" + HttpUtility.HtmlEncode(objRFQItemCF.Value) + "</div>";
                                }
                            }
                            ListItemhtml += "</div></td></tr>";
                        }

                        ListItemhtml += "</table>";

                        // The three URLs differ only in the eVendorResponse value, which ties each
                        // button to this RFQ, this contact and one answer.
                        String URLAccept = GetRFQVendorResponseURL(objRFQ.RFQId.Value, objContact.contact_id, eVendorResponse.Accepted);
                        String URLAttemptLater = GetRFQVendorResponseURL(objRFQ.RFQId.Value, objContact.contact_id, eVendorResponse.AttemptLater);
                        String URLReject = GetRFQVendorResponseURL(objRFQ.RFQId.Value, objContact.contact_id, eVendorResponse.Refused);

                        ListItemhtml += "<table style='width: 100%; margin-top: 15px;border-collapse: collapse;'>";
                        ListItemhtml += "<tr><td style='padding-bottom: 10px;padding-top: 5px;text-align:center;'>";
                        ListItemhtml += "<a href='" + URLAccept + "' target='_blank' class='btnURLStyle' style='background-color: #19994f; border-color: #19994f;'>Quote Now</a>";
                        ListItemhtml += "<a href='" + URLAttemptLater + "' target='_blank' class='btnURLStyle' style='background-color: #1a84c4; border-color: #1a84c4;'>Attempt Later</a>";
                        ListItemhtml += "<a href='" + URLReject + "' target='_blank' class='btnURLStyle' style='background-color: #c82538; border-color: #c82538;'>Regret</a>";
                        ListItemhtml += "</td></tr>";
                        ListItemhtml += "</table>";

                        // Built from the per-RFQ body, which is never modified here, so each
                        // recipient starts from the same text.
                        String MailBody = MailBodytemp.Replace("##RFQItem##", ListItemhtml);
                        MailBody = RemoveHasTag(MailBody);
                        // Recipients without an email address are skipped silently, and
                        // MailMessage is left as it was for them.
                        if (!Validation.zIsNullOrEmpty(objContact.email)) {
                            MailMessage = String.Empty;
                            SendMail(objContact.email, MailSubject, MailBody, String.Empty, true, ref MailMessage, OrganizationId, eMailBoxFor.RFQ);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the RFQ status saved before an update (the first row of dtOldZohoRFQ) with the
        /// current status re-read by RFQId. It acts only when the status has changed and the new
        /// value is 5 or 6. It then notifies each permitted client in lstClient and, when an
        /// approved-mail template is set, mails each accepted vendor of each item. Both tables need
        /// at least one row.
        /// </summary>
        public static void SendRFQApprovedNotifyAndMail(DataTable dtOldZohoRFQ, int RFQId, List<RFQItem> lstRFQItem, Client objClient, List<int> lstClient) {
            int oldRFQStatus = dtOldZohoRFQ.Rows[0][CS.RFQStatus].zToInt().Value;

            // Re-read so that the comparison uses the status as stored now, not a value passed in
            // by the caller.
            DataTable dtNewZohoRFQ = DX.Select(new Query { RFQId = RFQId }, eSP.qry_RFQ);
            int NewRFQStatus = dtNewZohoRFQ.Rows[0][CS.RFQStatus].zToInt().Value;
            if (oldRFQStatus != NewRFQStatus) {
                if (NewRFQStatus == 5 || NewRFQStatus == 6) {

                    #region "Sent Notification Message"
                    // Builds a plain-text summary. For example, an item with Color=Red and Size=L,
                    // Qty 2 and an accepted vendor with DeliveryDay 5 gives "Color: Red | Size: L
                    // X 2 [5 Days]". Items are joined by ", ".
                    String ItemString = String.Empty;
                    foreach (RFQItem objRFQItem in lstRFQItem) {
                        String ItemCF = "";
                        foreach (RFQItemCF objRFQItemCF in objRFQItem.lstRFQItemCF) {
                            if (!Validation.zIsNullOrEmpty(objRFQItemCF.Value))
                                ItemCF += (Validation.zIsNullOrEmpty(ItemCF) ? "" : " | ") + objRFQItemCF.Name + ": " + objRFQItemCF.Value;
                        }
                        ItemString += (Validation.zIsNullOrEmpty(ItemString) ? "" : ", ") + ItemCF;

                        if (objRFQItem.Quantity.HasValue)
                            ItemString += " X " + objRFQItem.Quantity;

                        foreach (RFQItemVendor objRFQItemVendor in objRFQItem.lstRFQItemVendor) {
                            // Only accepted vendors with a decimal DeliveryDay are added; several
                            // accepted vendors on one item append several bracketed entries.
                            if (objRFQItemVendor.eAccepted == (int)eResponsePara.Yes && objRFQItemVendor.DeliveryDay.zIsDecimal(false))
                                ItemString += " [" + objRFQItemVendor.DeliveryDay + " Days]";
                        }
                    }
                    String Message = "#" + dtNewZohoRFQ.Rows[0][CS.RFQNumber].ToString() + ": RFQ Confirmrd by " + objClient.ClientName + ": " + ItemString;
                    foreach (int ToClientId in lstClient) {
                        // Permission is checked for each recipient, so clients without add/edit
                        // rights on BookRFQSales get no notification.
                        if (BU.GetAuthority(eAuthority.BookRFQSales, ToClientId).IsAddEdit) {
                            CrateNotification(ToClientId, RFQId, eComponantType.ZohoRFQ, eNotificationType.BookRFQSales, Message);
                        }
                    }
                    #endregion

                    #region "Sent Mail"
                    // With no approved-mail template id, or an id of 0, no mail is sent, but the
                    // notifications above have already gone out.
                    if (!dtNewZohoRFQ.Rows[0][CS.ApprovedMailTemplateId].zIsNullOrEmpty() && dtNewZohoRFQ.Rows[0][CS.ApprovedMailTemplateId].zToInt() != 0) {
                        List<MailTemplate> lstMT = DX.SelectList<MailTemplate>(new MailTemplate { MailTemplateId = dtNewZohoRFQ.Rows[0][CS.ApprovedMailTemplateId].zToInt() });
                        if (lstMT.Count > 0) {
                            // Unlike the vendor mail, ##RFQMailDetail## is filled into Template
                            // directly, because this call uses only one template.
                            String Template = File.ReadAllText(HttpContext.Current.Server.MapPath("/EmailTemplate/RFQMail.html"));
                            Template = Template.Replace("##RFQMailDetail##", lstMT[0].MailBody);
                            String MailSubject = lstMT[0].MailSubject;

                            // A one-element list, so RFQReplacePlaceholder fills the client
                            // placeholders from objClient.
                            List<Client> lstTemp = new List<Client>();
                            lstTemp.Add(objClient);

                            String OrganizationId = dtNewZohoRFQ.Rows[0][CS.OrganizationId].ToString();
                            DataTable dtOrganization = DX.Select(new Query { OrganizationId = OrganizationId }, eSP.qry_ZohoOrganization);

                            // A minimal RFQ built from the re-read row, holding only the fields
                            // that RFQReplacePlaceholder reads. An empty ModuleId skips the module
                            // placeholders.
                            RFQ objTempRFQ = new RFQ {
                                RFQId = RFQId,
                                RFQNumber = dtNewZohoRFQ.Rows[0][CS.RFQNumber].zToInt(),
                                RFQDate = dtNewZohoRFQ.Rows[0][CS.RFQDate].zToDate(),
                                eModule = dtNewZohoRFQ.Rows[0][CS.eModule].zToInt(),
                                ModuleId = dtNewZohoRFQ.Rows[0][CS.ModuleId].zIsNullOrEmpty() ? "" : dtNewZohoRFQ.Rows[0][CS.ModuleId].ToString(),
                            };

                            RFQReplacePlaceholder(objTempRFQ, dtOrganization, lstTemp, OrganizationId, objClient.ClientId, ref MailSubject, ref Template);
                            MailSubject = RemoveHasTag(MailSubject);
                             
                            // Caches resolved contacts across items to avoid repeat lookups.
                            // Sending is not deduplicated: a vendor accepted on 3 items gets 3
                            // mails, one per item.
                            List<ZALDENO.ZOHO.Contact> lstVendorMailToSend = new List<ZALDENO.ZOHO.Contact>();
                            foreach (RFQItem objRFQItem in lstRFQItem) {
                                foreach (RFQItemVendor objRFQItemVendor in objRFQItem.lstRFQItemVendor) {
                                    if (objRFQItemVendor.eAccepted == (int)eResponsePara.Yes
                                        && !objRFQItemVendor.ZohoContactId.zIsNullOrEmpty()) {
                                        string EmailAdress = "";
                                        List<ZALDENO.ZOHO.Contact> lst = lstVendorMailToSend.Where(o => o.contact_id == objRFQItemVendor.ZohoContactId).ToList();
                                        if (lst.Count > 0)
                                            EmailAdress = lst[0].email;
                                        else {
                                            // Same resolution as in the vendor mail: use the
                                            // returned contact, otherwise fall back to ZohoContact
                                            // rows with eStatus 1, otherwise leave EmailAdress
                                            // empty.
                                            ZALDENO.ZOHO.Contact objContact = ZU.Get<ZALDENO.ZOHO.Contact>(objRFQItemVendor.ZohoContactId, OrganizationId, false, "ZBRFQ", "", eZohoApp.ZohoBooks, true);
                                            if (Validation.zIsNullOrEmpty(objContact.ErrorMessage)) {
                                                EmailAdress = objContact.email;
                                                lstVendorMailToSend.Add(objContact);
                                            } else {
                                                List<ZohoContact> lstTempCO = DX.SelectList<ZohoContact>(new ZohoContact { ZohoContactId = objRFQItemVendor.ZohoContactId, eStatus = 1 });
                                                if (lstTempCO.Count > 0) {
                                                    EmailAdress = lstTempCO[0].Email;
                                                    lstVendorMailToSend.Add(new ZALDENO.ZOHO.Contact { contact_id = lstTempCO[0].ZohoContactId, email = lstTempCO[0].Email });
                                                }
                                            }
                                        }

                                        // A pair with no resolved address produces no mail.
                                        if (!Validation.zIsNullOrEmpty(EmailAdress)) {
                                            String ListItemhtml = "<table style='width: 100%;border-collapse: collapse;'>";
                                            ListItemhtml += "<tr><td><div class='divProperty'>";

                                            // This mail shows the item's own quantity, custom
                                            // fields and category parameters, not the vendor's
                                            // quoted figures.
                                            if (objRFQItem.Quantity.HasValue)
                                                ListItemhtml += "<div class='divItemCFDetail'><strong>Qty:</strong><div>" + objRFQItem.Quantity + "</div></div>";

                                            foreach (RFQItemCF objRFQItemCF in objRFQItem.lstRFQItemCF) {
                                                if (!Validation.zIsNullOrEmpty(objRFQItemCF.Value)) {
                                                    ListItemhtml += "<div class='divItemCFDetail'><strong>" + HttpUtility.HtmlEncode(objRFQItemCF.Name) + ":</strong><div>" + HttpUtility.HtmlEncode(objRFQItemCF.Value) + "</div></div>";
                                                }
                                            }

                                            if (objRFQItem.lstRFQItemCategoryPara.Count > 0) {
                                                ListItemhtml += "<div style='width:100%;float: left;'>";
                                                ListItemhtml += "<hr style='margin-top: 10px;margin-bottom: 10px; border-top: 1px solid #efbd1b;' />";
                                                foreach (RFQItemCategoryPara objRFQItemCategoryPara in objRFQItem.lstRFQItemCategoryPara) {
                                                    // Attachment values become link HTML and are not
                                                    // encoded again, which keeps the anchor from being
                                                    // escaped. Other values get their unit appended and
                                                    // are then encoded; for example, ParaValue "12" with
                                                    // UnitName "mm" gives "12 mm", while an empty value
                                                    // gets no unit.
                                                    String ValueString = objRFQItemCategoryPara.ParaValue;
                                                    if (objRFQItemCategoryPara.eFieldDataType == (int)eFieldDataType.attachment) {
                                                        // The extension comes from the stored value; for
                                                        // example, "drawing.pdf" gives ".pdf".
                                                        ValueString = GetRFQVendorResponseAttachmentLink(objRFQItemCategoryPara.ItemParaValueId, objRFQItemCategoryPara.ParaValue, Path.GetExtension(objRFQItemCategoryPara.ParaValue));
                                                    } else {
                                                        if (!Validation.zIsNullOrEmpty(ValueString) && !Validation.zIsNullOrEmpty(objRFQItemCategoryPara.UnitName))
                                                            ValueString += " " + objRFQItemCategoryPara.UnitName;
                                                        ValueString = HttpUtility.HtmlEncode(ValueString);
                                                    }

                                                    ListItemhtml += "<div class='divItemCFDetail'><strong>" + HttpUtility.HtmlEncode(objRFQItemCategoryPara.ParaName) + ":</strong><div>" + ValueString + "</div></div>";
                                                }
                                                ListItemhtml += "</div>";
                                            }

                                            ListItemhtml += "</div></td></tr>";
                                            ListItemhtml += "</table>";

                                            String MailBody = Template.Replace("##RFQItem##", ListItemhtml);
                                            MailBody = RemoveHasTag(MailBody);
                                            // A local result holder; each send's outcome is
                                            // discarded.
                                            String MailMessage = string.Empty;
                                            SendMail(EmailAdress, MailSubject, MailBody, String.Empty, true, ref MailMessage, OrganizationId, eMailBoxFor.RFQ);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Fills fixed placeholders in both subject and body: organization name and address from
        /// the first row of dtOrganization, client name and mobile from the first client, and RFQ
        /// number and date in the CS.ddMMyyyy format. A missing source replaces its placeholders
        /// with empty strings instead of leaving them in the text. Module placeholders are filled
        /// only when both eModule and ModuleId are set.
        /// </summary>
        public static void RFQReplacePlaceholder(RFQ objRFQ, DataTable dtOrganization, List<Client> lstClient, String OrganizationId, int? ClientId, ref String MailSubject, ref String MailBody) {
            if (dtOrganization.Rows.Count > 0) {
                MailBody = MailBody.Replace("##OrgName##", dtOrganization.Rows[0][CS.OrganizationName].ToString());
                MailBody = MailBody.Replace("##OrgAddress##", dtOrganization.Rows[0][CS.FullAddress].ToString());
                MailSubject = MailSubject.Replace("##OrgName##", dtOrganization.Rows[0][CS.OrganizationName].ToString());
                MailSubject = MailSubject.Replace("##OrgAddress##", dtOrganization.Rows[0][CS.FullAddress].ToString());
            } else {
                MailBody = MailBody.Replace("##OrgName##", "");
                MailBody = MailBody.Replace("##OrgAddress##", "");
                MailSubject = MailSubject.Replace("##OrgName##", "");
                MailSubject = MailSubject.Replace("##OrgAddress##", "");
            }
            if (lstClient.Count > 0) {
                MailBody = MailBody.Replace("##ClientName##", lstClient[0].ClientName);
                MailBody = MailBody.Replace("##ClientMobileNo##", lstClient[0].MobileNo);

                MailSubject = MailSubject.Replace("##ClientName##", lstClient[0].ClientName);
                MailSubject = MailSubject.Replace("##ClientMobileNo##", lstClient[0].MobileNo);
            } else {
                MailBody = MailBody.Replace("##ClientName##", "");
                MailBody = MailBody.Replace("##ClientMobileNo##", "");

                MailSubject = MailSubject.Replace("##ClientName##", "");
                MailSubject = MailSubject.Replace("##ClientMobileNo##", "");
            }

            MailBody = MailBody.Replace("##RFQNumber##", objRFQ.RFQNumber.HasValue ? objRFQ.RFQNumber.ToString() : "");
            MailBody = MailBody.Replace("##RFQDate##", objRFQ.RFQDate.HasValue ? objRFQ.RFQDate.Value.ToString(CS.ddMMyyyy) : "");
            MailSubject = MailSubject.Replace("##RFQNumber##", objRFQ.RFQNumber.HasValue ? objRFQ.RFQNumber.ToString() : "");
            MailSubject = MailSubject.Replace("##RFQDate##", objRFQ.RFQDate.HasValue ? objRFQ.RFQDate.Value.ToString(CS.ddMMyyyy) : "");

            if (objRFQ.eModule.HasValue && !Validation.zIsNullOrEmpty(objRFQ.ModuleId)) {
                dynamic objModule = ZU.GetZBModuleDetail(objRFQ.ModuleId, (eModule)objRFQ.eModule.Value, OrganizationId, "", "", ClientId);
                dynamic ErrorMessage = "";
                // If reading ErrorMessage throws, the exception is swallowed and ErrorMessage
                // stays "", so the code goes on as if no error had been reported.
                try {
                    ErrorMessage = ZU.Getobject(objModule, "ErrorMessage");
                } catch {
                }

                if (Validation.zIsNullOrEmpty(ErrorMessage)) {
                    String RootName = "";
                    // One empty row is added in advance, so Rows[0] exists when it is passed to
                    // ReplaceHashTag below.
                    DataTable dtResult = new DataTable(); dtResult.Rows.Add();
                    // The enum's description plus "_" is passed to ObjToDatatable as the prefix
                    // for this module's values.
                    String SectionName = BU.GetEnumDescriptionValue((eModule)objRFQ.eModule.Value);
                    ZU.ObjToDatatable(objModule, SectionName + "_", ref dtResult, ref RootName);

                    // The same row is applied to both the body and the subject.
                    ReplaceHashTag(dtResult.Rows[0], ref MailBody);
                    ReplaceHashTag(dtResult.Rows[0], ref MailSubject);
                }
            }
        }

        /// <summary>
        /// Generate URL with RFQId, ZohoContactId, VendorResponse(eVendorResponse)
        /// </summary>
        /// <param name="RFQId"></param>
        /// <param name="ZohoContactId"></param>
        /// <param name="VendorResponse"></param>
        /// <returns></returns>
        public static String GetRFQVendorResponseURL(int RFQId, String ZohoContactId, eVendorResponse VendorResponse) {
            // Joins PortalURL, the response page name and three key/value pairs (RFQId,
            // ZohoContactId, Status), passing each key and value through CC.Encrypt. The enum is
            // cast to int before it is passed.
            return PortalURL + "ZBRFQVendorResponse.aspx?" + CC.Encrypt(CS.RFQId) + "=" + CC.Encrypt(RFQId) + "&" + CC.Encrypt(CS.ZohoContactId) + "=" + CC.Encrypt(ZohoContactId) + "&" + CC.Encrypt(CS.Status) + "=" + CC.Encrypt((int)VendorResponse);
        }


        /// <summary>
        /// Returns "" for a null or 0 id, so the caller shows an empty value instead of a link.
        /// </summary>
        public static String GetRFQVendorResponseAttachmentLink(int? ItemParaValueId, String Caption, String Extention) {
            if (!ItemParaValueId.HasValue || ItemParaValueId == 0)
                return "";

            Caption = Validation.zIsNullOrEmpty(Caption) ? "Attachment" : Caption;
            // The file is located by ItemParaValueId in the RFQVendorResponse folder at original
            // size; a missing extension defaults to ".jpg".
            String FileURL = GetFileURI(false, ePhotoSize.Original, eFolder.RFQVendorResponse, ItemParaValueId.ToString(), (Validation.zIsNullOrEmpty(Extention) ? ".jpg" : Extention));

            // The URL is attribute-encoded and the caption HTML-encoded; for example, id 42 with
            // caption "spec.pdf" yields an anchor reading spec.pdf.
            return "<a href='" + HttpUtility.HtmlAttributeEncode(FileURL) + "' target='_blank'>" + HttpUtility.HtmlEncode(Caption) + "</a>";
        }

        /// <summary>
        /// Set FieldDataType Attributes to TextBox
        /// </summary>
        /// <param name="txtInput"></param>
        /// <param name="FieldDataType"></param>
        /// <param name="SignIcon"></param>
        /// <param name="TextBoxClass"></param>
        /// <param name="Tooltips"></param>
        public static void SetDataTypeToTextBox(TextBox txtInput, eFieldDataType FieldDataType, ref String SignIcon, ref String TextBoxClass, ref String Tooltips) {
            // Only the matched branch changes anything. Types without a branch leave all three ref
            // values as passed, and each branch leaves untouched any ref value it does not set.
            if (FieldDataType == eFieldDataType.dropdown) {
                SignIcon = "<i class='fa fa-search'></i>";
            } else if (FieldDataType == eFieldDataType.attachment) {
                SignIcon = "<i class='fa fa-paperclip'></i>";
            } else if (FieldDataType == eFieldDataType.String_) {
                SignIcon = "<i class='fa fa-text-width'></i>";
            } else if (FieldDataType == eFieldDataType.Multiline) {
                SignIcon = "<i class='fa fa-text-width'></i>";
                // Multiline shares the text icon and also switches the control to a multi-line
                // input.
                txtInput.TextMode = TextBoxMode.MultiLine;
            } else if (FieldDataType == eFieldDataType.CommaSeparate) {
                SignIcon = "<i class='fa fa-list-ul'></i>";
                // Appended with a leading space so it adds to the caller's existing classes.
                TextBoxClass = TextBoxClass + " txtCommaSeparate";
                Tooltips = "Separated by Comma (,)";
            } else if (FieldDataType == eFieldDataType.Email) {
                SignIcon = "<i class='fa fa-envelope-o'></i>";
                // Email, URL, Phone, Number, Decimal_, Amount, Percent and Date each add a
                // ZValidation attribute that runs on blur and names a validator for that type.
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullEmail|m=");
                Tooltips = "Enter Only Email";
            } else if (FieldDataType == eFieldDataType.URL) {
                SignIcon = "<i class='fa fa-link'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullURL|m=");
                Tooltips = "Enter Only URL";
            } else if (FieldDataType == eFieldDataType.Phone) {
                SignIcon = "<i class='fa fa-mobile'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullMobileNumber|m=");
                // Phone and Number filter keys with isNumberKey, while Decimal_, Amount and
                // Percent use isDecimalKey(this, event).
                txtInput.Attributes.Add("onkeypress", "return isNumberKey(event)");
                Tooltips = "Enter Only Phone/Mobile Number";
            } else if (FieldDataType == eFieldDataType.Number) {
                SignIcon = "<i class='fa fa-hashtag'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullNumber|m=");
                txtInput.Attributes.Add("onkeypress", "return isNumberKey(event)");
                Tooltips = "Enter Only Numbers";
            } else if (FieldDataType == eFieldDataType.Decimal_) {
                // Decimal_ reuses the hashtag icon with a small bold "o" inside it, to tell it
                // apart from Number.
                SignIcon = "<i class='fa fa-hashtag'><span style='font-weight: bolder;font-size: 8px;'>o</span></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullNumber|m=");
                txtInput.Attributes.Add("onkeypress", "return isDecimalKey(this, event)");
                Tooltips = "Enter Only Decimal Number";
            } else if (FieldDataType == eFieldDataType.Amount) {
                SignIcon = "<i class='fa fa-money'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullNumber|m=");
                txtInput.Attributes.Add("onkeypress", "return isDecimalKey(this, event)");
                Tooltips = "Enter Only Amount";
            } else if (FieldDataType == eFieldDataType.Percent) {
                SignIcon = "<i class='fa fa-percent'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullNumber|m=");
                txtInput.Attributes.Add("onkeypress", "return isDecimalKey(this, event)");
                Tooltips = "Enter Only Percantage";
            } else if (FieldDataType == eFieldDataType.Date) {
                SignIcon = "<i class='fa fa-calendar'></i>";
                txtInput.Attributes.Add("ZValidation", "e=blur|v=IsNullDate|m=");
                // Date adds no key filter and instead appends the datepicker class, again with a
                // leading space.
                TextBoxClass = TextBoxClass + " datepicker";
            }
        }

        /// <summary>
        /// Valide Data Based on FieldDataType
        /// </summary>
        /// <param name="txtInput"></param>
        /// <param name="FieldDataType"></param>
        /// <returns></returns>
        public static Boolean ValideDataFromTextBox(TextBox txtInput, eFieldDataType FieldDataType) {
            // Upper bound for Percent; 0 is the fixed lower bound.
            int PercentMax = 100;

            // Each type is checked by its own extension method. Types with no branch, such as
            // String_, Multiline, CommaSeparate, dropdown and attachment, always pass. Decimal_
            // and Amount share the decimal check. Percent must also be between 0 and 100
            // inclusive, so "100" passes while "100.5" and "-1" fail.
            if (FieldDataType == eFieldDataType.Email && !txtInput.zIsEmail())
                return false;
            else if (FieldDataType == eFieldDataType.URL && !txtInput.zIsURL())
                return false;
            else if (FieldDataType == eFieldDataType.Phone && !txtInput.zIsMobile())
                return false;
            else if (FieldDataType == eFieldDataType.Number && !txtInput.zIsNumber())
                return false;
            else if ((FieldDataType == eFieldDataType.Decimal_ || FieldDataType == eFieldDataType.Amount) && !txtInput.zIsDecimal(false))
                return false;
            else if (FieldDataType == eFieldDataType.Percent && (!txtInput.zIsDecimal(false) || txtInput.zToDecimal() < 0 || txtInput.zToDecimal() > PercentMax))
                return false;
            else if (FieldDataType == eFieldDataType.Date && !txtInput.zIsDate())
                return false;

            return true;
        }
    }
}
