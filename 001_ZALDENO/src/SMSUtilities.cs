/*
 * Queues, sends and tracks SMS for clients through two log tables: SMSLog holds single and
 * scheduled messages, and SMSAutoLog holds event and birthday wishes. A send request checks the
 * number and the subscription balance, deducts credits and inserts a row in the Sending state.
 * Sender threads then pass each Sending row to one of three HTTP gateways, chosen by the
 * provider's ProviderCompany value, and mark the row Sent with the returned message id.
 * Delivery-report passes later poll the same gateway for each Sent row still marked SUBMITTED, set
 * a final delivery response, and give credits back when that response is refundable. All state is
 * static and shared across threads: caches of providers, clients, delivery responses and
 * subscriptions, busy flags for each sender, and id lists that stop two threads from handling the
 * same row. Status strings and counters are rebuilt whenever the Start methods are called.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web;
using Utility;
using System.Dynamic;
using ZALDENO.ZOHO;

namespace ZALDENO
{
    public static class SMSUtilities
    {
        /// <summary>
        /// Stop switch for the SMSLog senders and the refund pass they trigger.
        /// SendPendingSMSThread, SendPendingSMS and SendPendingSMS0–3 check it before starting and
        /// before each row. The SMSAutoLog senders do not read it.
        /// </summary>
        public static bool IsFourceStop = false;
        /// <summary>
        /// Ids of SMSLog rows a sender thread is sending at this moment. A thread claims an id
        /// before it sends and releases it afterwards, so two slot threads never submit the same
        /// row at the same time.
        /// </summary>
        private static List<int> lstSMSLogId = new List<int>();
        /// <summary>
        /// Same claim list as lstSMSLogId, for SMSAutoLog ids; it is shared by the even and odd
        /// auto senders.
        /// </summary>
        private static List<int> lstSMSAutoLogId = new List<int>();
        /// <summary>
        /// Pass counter for RefundPromoSMS. It runs 1 to 2 during a refund run and is set back to 1
        /// afterwards.
        /// </summary>
        public static int RefundPass = 1;
        public static int AutoRefundPass = 1;
        /// <summary>
        /// Sender id used when a client has no approved sender name of its own, and for master
        /// users.
        /// </summary>
        public static String DefaultSenderId = "TALREVIA";
        /// <summary>
        /// Checked with string.Contains against the whole text, so an approved sender name is
        /// passed over when it matches any part of this string, not only a whole comma-separated
        /// entry.
        /// </summary>
        public static String DefaultSenderIds = "TALREVIA, INFORM";
        public static String SMSSendingStatus = "";
        /// <summary>
        /// Number of SMSLog rows in the Sending state, counted by StartSendingPendingSMS.
        /// </summary>
        public static int PendingSMS = 0;
        public static String SMSStatus = "";
        /// <summary>
        /// Number of Sent SMSLog rows still marked SUBMITTED, that is, still waiting for a delivery
        /// report. GetRemainingSMS sets it on a background thread.
        /// </summary>
        public static int RefundRemainSMS = 0;
        /// <summary>
        /// Rows that CheckDLRStatus marked NORESPONSE because they stayed unresolved for too long.
        /// It is reset to 0 at the start of each refund pass and each single recheck.
        /// </summary>
        public static int ExpiredSMS = 0;
        public static String AutoSMSSendingStatus = "";
        public static int AutoPendingSMS = 0;
        public static String AutoSMSStatus = "";
        public static int RefundRemainAutoSMS = 0;
        /// <summary>
        /// Set while SetAutoWishThread is working, so that a second call returns at once instead of
        /// sending the same wishes twice.
        /// </summary>
        public static bool IsSetAutoWishRunning;
        public static bool IsSetAutoWAWishRunning;

        /// <summary>
        /// Cache of all provider rows. It is loaded when empty and reloaded in full when a lookup
        /// misses.
        /// </summary>
        public static List<SMSProvider> lstSMSProviderGlobal = new List<SMSProvider>();
        /// <summary>
        /// Cache of all client rows, reloaded by ResetClient or when GetClient misses.
        /// </summary>
        public static List<Client> lstClientGlobal = new List<Client>();
        /// <summary>
        /// Busy flags for the four sender slots, 0 to 3. Slot j handles rows whose SMSLogId % 4 ==
        /// j. The flags drive the status text and hold back refund passes while sending is in
        /// progress.
        /// </summary>
        public static bool IsSendingPendingSMS0=false;
        public static bool IsSendingPendingSMS1=false;
        public static bool IsSendingPendingSMS2=false;
        public static bool IsSendingPendingSMS3=false;
        /// <summary>
        /// Gate that lets SendPendingSMSThread start only one dispatcher thread at a time.
        /// SendSMSIfPending sets it back to true when it finishes a scan.
        /// </summary>
        private static bool IsReadytoStartThread = true;
        /// <summary>
        /// Number of sender slots and the modulus used to split rows between them. Only four busy
        /// flags and four switch cases exist, so a different value also needs those changed.
        /// </summary>
        private static int MaxThread = 4;
        /// <summary>
        /// Slot numbers currently held by a SendPendingSMS thread. It is claimed and released
        /// through ClaimId and ReleaseId.
        /// </summary>
        private static List<int> lstThreadStack = new List<int>();
        /// <summary>
        /// Shared by RefundPromoSMS and CheckDLRAutoSMS, so that testing and setting their running
        /// flags happens as one step.
        /// </summary>
        private static readonly object RefundLock = new object();

        /// <summary>
        /// Busy flags for the two auto senders. The even worker handles even SMSAutoLogId values
        /// and the odd worker handles odd ones.
        /// </summary>
        public static bool IsSendingPendingAutoSMSOdd=false;
        public static bool IsSendingPendingAutoSMSEven=false;
        public static bool IsRefundingRunning=false;
        public static bool IsAutoSMSRefundingRunning = false;
        /// <summary>
        /// Cache of every delivery-response row (provider id, name, id), filled lazily by
        /// GetDeliveryResponseId.
        /// </summary>
        public static DataTable dtDeliveryResponse = new DataTable();
        /// <summary>
        /// Snapshot of running subscriptions. GetSMSSubscriptions refreshes it, and
        /// GetRemainingAndBalSMS reads balances from it.
        /// </summary>
        public static DataTable dtAllSMSSubscriptions = new DataTable();

        /// <summary>
        /// Argument bag passed as an object to RefundPromoSMS, RefundPromoSMSSingle and
        /// CheckDLRAutoSMS. When both ClientId and SMSLogId are null, a pass covers all submitted
        /// rows.
        /// </summary>
        public class ClientIds
        {
            public int? ClientId { get; set; }
            public int? SMSLogId { get; set; }
            public int? SMSProviderId { get; set; }
        }

        /// <summary>
        /// Argument bag for CheckDLRAutoSMSSingle only. CheckDLRAutoSMS(object) casts its argument
        /// to ClientIds, so that method must be given a ClientIds, not this class.
        /// </summary>
        public class AutoClientIds
        {
            public int? ClientId { get; set; }
            public int? SMSAutoLogId { get; set; }
            public int? SMSProviderId { get; set; }
        }

        /// <summary>
        /// Loads the provider list from the database only when the cache is empty. After that it
        /// returns the cached list until a miss in GetSMSProvider replaces it.
        /// </summary>
        public static List<SMSProvider> GetlstSMSProvider()
        {
            if (lstSMSProviderGlobal.Count == 0)
                lstSMSProviderGlobal = DX.SelectList<SMSProvider>(new SMSProvider());
            return lstSMSProviderGlobal;
        }
        /// <summary>
        /// Looks the provider up in the cache first. On a miss it reloads the whole table and takes
        /// the first match, so an id that is still absent after the reload throws
        /// ArgumentOutOfRangeException to the caller.
        /// </summary>
        public static SMSProvider GetSMSProvider(int SMSProviderId)
        {
            List<SMSProvider> lstSMSProvider = lstSMSProviderGlobal.Where(o => o.SMSProviderId == SMSProviderId).ToList();
            if (lstSMSProvider.Count > 0)
                return lstSMSProvider[0];
            else
            {
                lstSMSProviderGlobal = DX.SelectList<SMSProvider>(new SMSProvider());
                return lstSMSProviderGlobal.Where(o => o.SMSProviderId == SMSProviderId).ToList()[0];
            }
        }

        /// <summary>
        /// Replaces the client cache with a fresh full load. Callers use it after client rows
        /// change, for example when a client's provider or status is edited.
        /// </summary>
        public static void ResetClient()
        {
            lstClientGlobal = DX.SelectList<Client>(new Client());
        }
        /// <summary>
        /// Same cache-then-reload lookup as GetSMSProvider. An unknown ClientId throws after the
        /// reload, so every caller that passes a row's ClientId depends on that client existing.
        /// </summary>
        public static Client GetClient(int ClientId)
        {
            List<Client> lstClient = lstClientGlobal.Where(o => o.ClientId == ClientId).ToList();
            if (lstClient.Count > 0)
                return lstClient[0];
            else
            {
                lstClientGlobal = DX.SelectList<Client>(new Client());
                return lstClientGlobal.Where(o => o.ClientId == ClientId).ToList()[0];
            }
        }
        /// <summary>
        /// Refreshes the prompt-SMS status line and, when IsOnlySetSMSCount is false, starts the
        /// work as well. If Sending rows exist it starts the slot dispatcher; otherwise it starts a
        /// delivery-report and refund pass. It returns the status text, for example "SMS : 12 [2]
        /// /30 [0] Sending " followed by the time. Any exception becomes the status text instead.
        /// </summary>
        public static String StartSendingPendingSMS(bool IsOnlySetSMSCount)
        {
            try
            {
                // A count-only refresh queries the database only while some slot is busy; when all
                // are idle it reports 0 without a query.
                if (!IsOnlySetSMSCount || IsSendingPendingSMS0 || IsSendingPendingSMS1 || IsSendingPendingSMS2 || IsSendingPendingSMS3)
                    PendingSMS = DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending });
                else
                    PendingSMS=0;
                if (PendingSMS > 0)
                {
                    if (!IsOnlySetSMSCount)
                    {
                        SendPendingSMSThread();
                    }
                    // The label reflects the slot flags, not the pending count, so pending rows
                    // with no busy slot show "Stopped".
                    if (IsSendingPendingSMS0 || IsSendingPendingSMS1 || IsSendingPendingSMS2 || IsSendingPendingSMS3)
                    {
                        SMSStatus = "Sending";
                    }
                    else
                    {
                        SMSStatus = "Stopped";
                    }
                }
                else
                {
                    // Passing null selects the int? overload, which starts RefundPromoSMS(object)
                    // on a new thread with a null ClientId, so the pass covers every submitted
                    // row.
                    if (!IsOnlySetSMSCount)
                        RefundPromoSMS(null);
                    SMSStatus = "Stopped";
                }

                // The bracketed values are the number of busy slots and ExpiredSMS.
                // RefundRemainSMS here comes from the previous GetRemainingSMS run, because the
                // refresh just below runs on its own thread.
                SMSSendingStatus = "SMS : " + PendingSMS + " [" + lstThreadStack.Count +"] /" +  RefundRemainSMS + " [" + ExpiredSMS + "] " + SMSStatus + " " + DateTime.Now.ToString(CS.HHmmss) + "" ;
                new Thread(() => GetRemainingSMS()).Start();
            }
            catch (Exception ex)
            {
                SMSSendingStatus = ex.Message;
            }

            return SMSSendingStatus;
        }
        /// <summary>
        /// Refreshes both status lines without starting any sender or refund thread.
        /// </summary>
        public static void SetSMSSendingCount()
        {
            StartSendingPendingSMS(true);
            StartSendingPendingAutoSMS(true);
        }
        /// <summary>
        /// Auto-SMS counterpart of StartSendingPendingSMS. When IsOnlySetAutoSMSCount is false it
        /// first starts the wish generator (SetAutoWish), then starts the even and odd senders if
        /// Sending rows exist, or a delivery-report pass if there are none. It returns the "Auto :
        /// pending/awaiting-report status time" text, or the exception message on failure.
        /// </summary>
        public static String StartSendingPendingAutoSMS(bool IsOnlySetAutoSMSCount)
        {
            try
            {
                // Runs on its own thread, so RefundRemainAutoSMS in the status text below can
                // still hold the earlier count.
                new Thread(() => GetRemainingAutoSMS()).Start();
                if (!IsOnlySetAutoSMSCount)
                    SetAutoWish();
                if (!IsOnlySetAutoSMSCount || IsSendingPendingAutoSMSOdd || IsSendingPendingAutoSMSEven)
                    AutoPendingSMS = DX.SelectCount(new SMSAutoLog { eSMSStatus = (int)eSMSStatus.Sending });
                else
                    AutoPendingSMS = 0;
                if (AutoPendingSMS > 0)
                {
                    if (!IsOnlySetAutoSMSCount)
                    {
                        SendPendingAutoSMSThread();
                    }
                    if (IsSendingPendingAutoSMSOdd || IsSendingPendingAutoSMSEven)
                    {
                        // Exactly one flag set gives "Odd" or "Even"; both set gives "Both".
                        if (IsSendingPendingAutoSMSOdd && !IsSendingPendingAutoSMSEven)
                        {
                            AutoSMSStatus = "Auto (Odd)..";
                        }
                        else if (!IsSendingPendingAutoSMSOdd && IsSendingPendingAutoSMSEven)
                        {
                            AutoSMSStatus = "Auto (Even)..";
                        }
                        else
                        {
                            AutoSMSStatus = "Auto (Both)..";
                        }
                    }
                    else
                    {
                        AutoSMSStatus = "Auto Stopped";
                    }
                }
                else
                {
                    if (!IsOnlySetAutoSMSCount)
                        CheckDLRAutoSMS(null);
                    AutoSMSStatus = "Stopped";
                }
                AutoSMSSendingStatus = "Auto : " + AutoPendingSMS + "/" + RefundRemainAutoSMS + " " + AutoSMSStatus + " " + DateTime.Now.ToString(CS.HHmmss) + "";
            }
            catch(Exception ex)
            {
                AutoSMSSendingStatus = ex.Message;
            }
            return AutoSMSSendingStatus;
                               
        }


        /// <summary>
        /// Validates one message, checks and deducts subscription credits, stores an SMSLog row in
        /// the Sending state and triggers sending. It returns a text result instead of throwing: a
        /// validation message, "OPERATION SUCCESSFUL.ID:n", "SMS Sending Fail.ID:n", or "WEB-SERVER
        /// ERROR." with the exception message. SendSMS checks the result for the word "successful".
        /// </summary>
        public static string SendSMSSchedule(Client objClient, String MessageData, String MobileNo, String SMSSMSSenderName, eRouteType RouteType, bool IsUnicode, DateTime? ScheduleTime, eSMSSource SMSSource, eSMSDisplayType SMSDisplayType, eSMSTreatment SMSTreatment = eSMSTreatment.Buffered)
        {            
            try
            {
                // A null message throws here, and the outer catch turns that into the WEB-SERVER
                // ERROR result.
                MessageData = MessageData.Trim();
                if (String.IsNullOrEmpty(MobileNo))
                    return "EMPTY MOBILE NUMBER";
                // After BU.GetMobile normalises the number, only 10-digit numbers starting with 6,
                // 7, 8 or 9 pass. For example "9876543210" passes and "5123456789" returns INVALID
                // MOBILE NUMBER. An empty normalised value makes Substring throw, which leads to
                // the error result.
                MobileNo = BU.GetMobile(MobileNo);
                string firstDigit = MobileNo.Substring(0, 1);
                if (!string.IsNullOrEmpty(MobileNo) && MobileNo.Length == 10 && (firstDigit == "9" || firstDigit == "8" || firstDigit == "7" || firstDigit == "6"))
                { }
                else
                    return "INVALID MOBILE NUMBER";

                //Check User Account Status
                int SMSSubscriptionsClientId=objClient.ClientId.Value;
                // Master users are charged against the subscription of the system admin client,
                // not their own.
                if(objClient.DesignationId == (int)eDesignation.MasterUser)
                    SMSSubscriptionsClientId = GetSystemAdminUserId();
                if (objClient.eStatus != (int)eSMSSubscriptionStatus.Running)
                    return "Your Account is Deactivated.";
                //Check User Account Status

                //Get Remaining SMS & Check Sufficient SMS
                int Remsms = 0;
                int BalSMS = 0;
                DateTime StartDate = IndianDateTime.Today; DateTime EndDate = IndianDateTime.Today;
                int? SMSSubscriptionId=null;
                // The third argument receives MaxSMS − UsedSMS, so BalSMS holds the credits left;
                // Remsms receives MaxSMS. With no running subscription both stay 0 and the balance
                // check below fails.
                GetRemainingAndBalSMS(SMSSubscriptionsClientId, ref Remsms, ref BalSMS, ref StartDate, ref EndDate, ref SMSSubscriptionId);
                // Credits depend on text length and encoding. For example, a 200-character plain
                // text costs 2 and a 100-character unicode text costs 2.
                int SMSDeduction = GetSMSDeducation(MessageData.Length, IsUnicode);
                if (BalSMS < SMSDeduction)
                {
                    return "SUBSCRIPTION EMPTY OR SUBSCRIPTION NOT FOUND";
                }
                //Get Remaining SMS

                int Ok = 0;
                int Fail = 0;

                if (String.IsNullOrEmpty(SMSSMSSenderName))
                    SMSSMSSenderName = GetClientDefaultlSenderId(objClient.ClientId.Value);

                //Check Static Response
                SMSLog objSMSLog = new SMSLog
                {
                    eSMSStatus = (int)eSMSStatus.Sending,
                    eSMSResponse = (int)eSMSResponse.Sent,
                    ClientId = objClient.ClientId,
                    MobileNo = MobileNo,
                    SMSText = MessageData,
                    InsertDate = IndianDateTime.Now,
                    eSMSSource = (int)SMSSource,
                    SMSSendTime = IndianDateTime.Now,
                    SMSDeduction = SMSDeduction,
                    SenderName = SMSSMSSenderName,
                    eRouteType = objClient.eRouteType,
                    DeliveryResponseId = GetDeliveryResponseId(objClient.SMSProviderId.Value, eDeliveryResponse.SUBMITTED.ToString()),
                    IsUnicode = IsUnicode,
                    SMSProviderId = objClient.SMSProviderId,
                    ScheduleTime = ScheduleTime,
                    eSMSDisplayType = (int)SMSDisplayType
                };

                // When the StaticSMSStatus setting holds a value, the row is stored as a completed
                // failure with that delivery response and no deduction, and nothing is sent. Ok is
                // still incremented, so the caller receives OPERATION SUCCESSFUL.
                string StaticResponseId = BU.GetNameValue(eNameValue.StaticSMSStatus, 0, "");
                if (!String.IsNullOrEmpty(StaticResponseId))
                {
                    objSMSLog.SMSProviderId = objClient.SMSProviderId;
                    objSMSLog.SMSSendTime = IndianDateTime.Now;
                    objSMSLog.MessageId = String.Empty;
                    objSMSLog.Response = "StaticStaus : " + StaticResponseId;
                    objSMSLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSLog.eSMSResponse = (int)eSMSResponse.Fail;
                    objSMSLog.SMSDeduction = 0;
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objClient.SMSProviderId.Value, StaticResponseId);
                    Ok++;
                }
                else
                {
                    Ok++;
                    // The PENDINGZ response replaces the SUBMITTED one set in the initializer.
                    // SendPendingSMSSingle switches it to SUBMITTED once the gateway accepts the
                    // message.
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objClient.SMSProviderId.Value,  eDeliveryResponse.PENDINGZ.ToString());
                    objSMSLog.eSMSResponse = (int)eSMSResponse.Sent;
                }
                // Credits are deducted before the row is inserted, through the same stored
                // procedure that RefundBalance later calls with a negative amount.
                if (objSMSLog.eSMSResponse == (int)eSMSResponse.Sent)
                {
                    objSMSLog.MessageId = String.Empty;
                    objSMSLog.Response = String.Empty;
                    DX.ExeQuery(new Query { SMSSubscriptionId = SMSSubscriptionId, SMSDeduction = SMSDeduction }, eSP.qry_Custom_Update_SMSSubscription_Balance);
                    Ok++;
                }
                else
                {
                    if (objSMSLog.eSMSResponse == (int)eSMSResponse.ClientMsgNotSent)
                        objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objClient.SMSProviderId.Value,  eDeliveryResponse.NOTSENT.ToString());
                    Fail++;
                }
                
                // An insert failure is only logged. The method goes on, and the returned ID is
                // then empty.
                try
                {
                    objSMSLog.SMSLogId = DX.Insert(objSMSLog);
                }
                catch (Exception ex)
                {
                    Utility.FileWriteW.Error("SendSMSSchedule", true, true, "", ex.Message, ex.Source, ex.StackTrace);
                }

                // This block runs unless all four slot flags are set.
                if (!IsSendingPendingSMS0 || !IsSendingPendingSMS1 || !IsSendingPendingSMS2 || !IsSendingPendingSMS3)
                {
                    // Direct, HTTP-request and ZOHO sources skip the slot dispatcher and are sent
                    // at once. Rows whose id is a multiple of 22 are sent on the calling thread
                    // and the others on a new thread: id 44 blocks the caller until the gateway
                    // answers, and id 45 does not.
                    if (SMSTreatment == eSMSTreatment.Direct || SMSSource == eSMSSource.HttpRequest || SMSSource == eSMSSource.ZOHO)
                    {
                        if (objSMSLog.SMSLogId % 22 == 0)
                        {
                            SendPendingSMSSingle(objSMSLog);
                        }
                        else
                        {
                            new Thread(() => SendPendingSMSSingle(objSMSLog)).Start();
                        }
                    }
                    else
                        SendPendingSMSThread();
                }

                if (Ok == 0)
                    return "SMS Sending Fail.ID:" + objSMSLog.SMSLogId;
                else
                    return "OPERATION SUCCESSFUL.ID:" + objSMSLog.SMSLogId;
            }
            catch (Exception ex)
            {
                return "WEB-SERVER ERROR. (" + ex.Message + ")";
            }
        }

        /// <summary>
        /// Counts Sent rows still marked SUBMITTED through the stored query and stores the count in
        /// RefundRemainSMS. A null first cell makes .Value throw.
        /// </summary>
        public static Int32 GetRemainingSMS()
        {
            RefundRemainSMS = Utility.Validation.zToInt(DX.Select(new Query { DeliveryResponseName = eDeliveryResponse.SUBMITTED.ToString(), eSMSStatus=(int)eSMSStatus.Sent }, eSP.qry_SMSLogSubmittedCount).Rows[0][0]).Value;
            return RefundRemainSMS;
        }

        /// <summary>
        /// Starts one dispatcher thread unless stopped or a dispatcher is already running. The gate
        /// is cleared only when SendSMSIfPending reaches its end.
        /// </summary>
        public static void SendPendingSMSThread()
        {
            if (IsFourceStop || !IsReadytoStartThread)
                return;
            IsReadytoStartThread = false;
            new Thread(SendSMSIfPending).Start();
        }

        /// <summary>
        /// Splits all Sending rows among the free slots. For each slot j that is not busy, it takes
        /// the rows whose SMSLogId % MaxThread == j, starts a SendPendingSMS thread for them, and
        /// removes them from the table. For example, with rows 8, 9, 10 and 13 and slot 1 busy:
        /// slot 0 gets 8, slot 1 is skipped, slot 2 gets 10, and 9 and 13 wait for a later scan.
        /// </summary>
        private static void SendSMSIfPending()
        {
            if (lstThreadStack.Count == MaxThread)
                return;
            DataTable dtSMSLog = DX.Select(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending });            
            if (dtSMSLog.Rows.Count>0)
            {
                for (int j = 0; j < MaxThread; j++)
                {
                    if (lstThreadStack.Contains(j))
                        continue;
                    // DataTable.Select expressions support the % operator, so the split happens in
                    // memory on the table already loaded.
                    DataRow[] drSMSLog=dtSMSLog.Select(CS.SMSLogId + " % " + MaxThread + " = " + j);
                    if (drSMSLog.Length == 0)
                        continue;
                    new Thread(() => SendPendingSMS(drSMSLog)).Start();
                    // The two 50 ms pauses add about 100 ms per slot that is started.
                    Thread.Sleep(50);

                    // CopyToDataTable throws on an empty row array, so when nothing is left the
                    // table is replaced by an empty Clone that keeps the schema.
                    DataRow[] drAdd = dtSMSLog.Select(CS.SMSLogId + " % " + MaxThread + " <> " + j);
                    if (drAdd.Length > 0)
                        dtSMSLog = drAdd.CopyToDataTable();
                    else
                        dtSMSLog = dtSMSLog.Clone();
                    Thread.Sleep(50);                    
                }
            }
            IsReadytoStartThread = true;
        }

        /// <summary>
        /// Worker for one slot. The slot number comes from the first row's id, because the
        /// dispatcher groups rows by id % MaxThread. If another thread already holds the slot, the
        /// worker returns. Otherwise it sends each row it can claim, then frees the slot and scans
        /// again for new Sending rows.
        /// </summary>
        private static void SendPendingSMS(DataRow[] drSMSLog)
        {
            if (IsFourceStop || drSMSLog.Length==0)
                return;
            int j = Utility.Validation.zToIntVal(drSMSLog[0][CS.SMSLogId]) % MaxThread;
            // Claiming the slot before the busy flag is set ensures that only one worker runs per
            // slot.
            if (!ClaimId(lstThreadStack, j))
                return;
            
            switch (j)
            {
                case 0:
                    IsSendingPendingSMS0 = true;
                    break;
                case 1:
                    IsSendingPendingSMS1 = true;
                    break;
                case 2:
                    IsSendingPendingSMS2 = true;
                    break;
                case 3:
                    IsSendingPendingSMS3 = true;
                    break;
            }

            try
            {
                // Any exception while converting or sending ends the loop. The empty catch below
                // lets the slot still be released.
                var lstSMSLog = DX.SelectList<SMSLog>(new SMSLog(), drSMSLog);
                foreach (SMSLog objSMSLog in lstSMSLog)
                {
                    if (IsFourceStop)
                    {
                        break;
                    }

                    // The per-row claim keeps a row from being sent by two threads at once.
                    if (ClaimId(lstSMSLogId, objSMSLog.SMSLogId.Value))
                    {
                        SendPendingSMSSingle(objSMSLog);
                        ReleaseId(lstSMSLogId, objSMSLog.SMSLogId.Value);
                    }
                }
            }
            catch
            {
            }

            ReleaseId(lstThreadStack, j);
            switch (j)
            {
                case 0:
                    IsSendingPendingSMS0 = false;
                    break;
                case 1:
                    IsSendingPendingSMS1 = false;
                    break;
                case 2:
                    IsSendingPendingSMS2 = false;
                    break;
                case 3:
                    IsSendingPendingSMS3 = false;
                    break;
            }

            // Called directly on this thread, not through SendPendingSMSThread, so it runs
            // whatever the gate says and sets the gate back to true when it finishes.
            SendSMSIfPending();
            // A refund pass starts only when no slot is busy, which is also the condition
            // RefundPromoSMS itself checks before it starts.
            if (!IsSendingPendingSMS0 && !IsSendingPendingSMS1 && !IsSendingPendingSMS2 && !IsSendingPendingSMS3)
            {
                if (!IsFourceStop)
                    RefundPromoSMS(null);
            }
        }

        /// <summary>
        /// Takes an id (a thread slot or a log row) for the calling sender thread; false when another sender holds it.
        /// The sender threads share these lists, so each check and change is made under the list's lock.
        /// </summary>
        private static bool ClaimId(List<int> lstId, int Id)
        {
            lock (lstId)
            {
                if (lstId.Contains(Id))
                    return false;
                lstId.Add(Id);
                return true;
            }
        }

        /// <summary>
        /// Removing an id that is not in the list has no effect.
        /// </summary>
        private static void ReleaseId(List<int> lstId, int Id)
        {
            lock (lstId)
                lstId.Remove(Id);
        }

        /// <summary>
        /// Starts the fixed-slot workers SendPendingSMS0 to SendPendingSMS3, each only when its
        /// busy flag is not set.
        /// </summary>
        private static void SendSMSIfPendingOld()
        {
            if(!IsSendingPendingSMS0)
                new Thread(SendPendingSMS0).Start();
            if (!IsSendingPendingSMS1)
                new Thread(SendPendingSMS1).Start();
            if (!IsSendingPendingSMS2)
                new Thread(SendPendingSMS2).Start();
            if (!IsSendingPendingSMS3)
                new Thread(SendPendingSMS3).Start();
        }


        /// <summary>
        /// Fixed worker for slot 0. It reads rows from the modulo stored query with Modulo 0 and
        /// sends those with SMSLogId % 4 == 0, for up to three rounds or until a round finds no
        /// rows. If it found data it then starts a refund pass. It claims rows with plain Contains
        /// and Add on lstSMSLogId, not through ClaimId.
        /// </summary>
        private static void SendPendingSMS0()
        {
            if (IsFourceStop)
                return;
            IsSendingPendingSMS0 = true;
            bool FindData = false;
            int i=0;
            DataTable dtSMSLog = null;
            try
            {
                i = 0;
                // Rows left in the Sending state after a round, for example when the gateway gave
                // no final answer, are read and tried again in the next round, three rounds at
                // most.
                while (IsSendingPendingSMS0 && i<3)
                {
                    if (IsFourceStop)
                    {
                        break;
                    }
                    dtSMSLog = DX.Select(new Query { Modulo =0 },eSP.qry_SMSLogModulowise);
                    if (dtSMSLog.Rows.Count == 0)
                    {                        
                        break;
                    }

                    FindData = true;
                    var lstSMSLog = DX.SelectList<SMSLog>(new SMSLog(),dtSMSLog.Select());
                    foreach (SMSLog objSMSLog in lstSMSLog)
                    {
                        if (IsFourceStop)
                        {
                            break;
                        }

                        // The id check repeats the slot filter on the rows the stored query
                        // returns.
                        if (objSMSLog.SMSLogId % 4 == 0 && !lstSMSLogId.Contains(objSMSLog.SMSLogId.Value))
                        {
                            lstSMSLogId.Add(objSMSLog.SMSLogId.Value);
                            SendPendingSMSSingle(objSMSLog);
                            lstSMSLogId.Remove(objSMSLog.SMSLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingSMS0 = false;            
            
            if (FindData && !IsFourceStop)
                RefundPromoSMS(null);
        }

        /// <summary>
        /// Same as SendPendingSMS0, for slot 1 (Modulo 1, SMSLogId % 4 == 1), using
        /// IsSendingPendingSMS1.
        /// </summary>
        private static void SendPendingSMS1()
        {
            if (IsFourceStop)
                return;
            IsSendingPendingSMS1 = true;
            bool FindData = false;
            int i = 0;
            DataTable dtSMSLog = null;
            try
            {
                i = 0;
                while (IsSendingPendingSMS1 && i < 3)
                {
                    if (IsFourceStop)
                    {
                        break;
                    }
                    dtSMSLog = DX.Select(new Query { Modulo = 1 }, eSP.qry_SMSLogModulowise);
                    if (dtSMSLog.Rows.Count == 0)
                    {
                        break;
                    }

                    FindData = true;
                    var lstSMSLog = DX.SelectList<SMSLog>(new SMSLog(), dtSMSLog.Select());
                    foreach (SMSLog objSMSLog in lstSMSLog)
                    {
                        if (IsFourceStop)
                        {
                            break;
                        }

                        if (objSMSLog.SMSLogId % 4 == 1 && !lstSMSLogId.Contains(objSMSLog.SMSLogId.Value))
                        {
                            lstSMSLogId.Add(objSMSLog.SMSLogId.Value);
                            SendPendingSMSSingle(objSMSLog);
                            lstSMSLogId.Remove(objSMSLog.SMSLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingSMS1 = false;

            if (FindData && !IsFourceStop)
                RefundPromoSMS(null);
        }

        /// <summary>
        /// Same as SendPendingSMS0, for slot 2 (Modulo 2, SMSLogId % 4 == 2), using
        /// IsSendingPendingSMS2.
        /// </summary>
        private static void SendPendingSMS2()
        {
            if (IsFourceStop)
                return;
            IsSendingPendingSMS2 = true;
            bool FindData = false;
            int i = 0;
            DataTable dtSMSLog = null;
            try
            {
                i = 0;
                while (IsSendingPendingSMS2 && i < 3)
                {
                    if (IsFourceStop)
                    {
                        break;
                    }
                    dtSMSLog = DX.Select(new Query { Modulo = 2 }, eSP.qry_SMSLogModulowise);
                    if (dtSMSLog.Rows.Count == 0)
                    {
                        break;
                    }

                    FindData = true;
                    var lstSMSLog = DX.SelectList<SMSLog>(new SMSLog(), dtSMSLog.Select());
                    foreach (SMSLog objSMSLog in lstSMSLog)
                    {
                        if (IsFourceStop)
                        {
                            break;
                        }

                        if (objSMSLog.SMSLogId % 4 == 2 && !lstSMSLogId.Contains(objSMSLog.SMSLogId.Value))
                        {
                            lstSMSLogId.Add(objSMSLog.SMSLogId.Value);
                            SendPendingSMSSingle(objSMSLog);
                            lstSMSLogId.Remove(objSMSLog.SMSLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingSMS2 = false;

            if (FindData && !IsFourceStop)
                RefundPromoSMS(null);
        }

        /// <summary>
        /// Same as SendPendingSMS0, for slot 3 (Modulo 3, SMSLogId % 4 == 3), using
        /// IsSendingPendingSMS3.
        /// </summary>
        private static void SendPendingSMS3()
        {
            if (IsFourceStop)
                return;
            IsSendingPendingSMS3 = true;
            bool FindData = false;
            int i = 0;
            DataTable dtSMSLog = null;
            try
            {
                i = 0;
                while (IsSendingPendingSMS3 && i < 3)
                {
                    if (IsFourceStop)
                    {
                        break;
                    }
                    dtSMSLog = DX.Select(new Query { Modulo = 3 }, eSP.qry_SMSLogModulowise);
                    if (dtSMSLog.Rows.Count == 0)
                    {
                        break;
                    }

                    FindData = true;
                    var lstSMSLog = DX.SelectList<SMSLog>(new SMSLog(), dtSMSLog.Select());
                    foreach (SMSLog objSMSLog in lstSMSLog)
                    {
                        if (IsFourceStop)
                        {
                            break;
                        }

                        if (objSMSLog.SMSLogId % 4 == 3 && !lstSMSLogId.Contains(objSMSLog.SMSLogId.Value))
                        {
                            lstSMSLogId.Add(objSMSLog.SMSLogId.Value);
                            SendPendingSMSSingle(objSMSLog);
                            lstSMSLogId.Remove(objSMSLog.SMSLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingSMS3= false;

            if (FindData && !IsFourceStop)
                RefundPromoSMS(null);
        }
        /// <summary>
        /// Sends one SMSLog row and records the outcome. Static-status and empty-text rows are
        /// closed without a call. Otherwise the gateway result decides among four cases: Sent (the
        /// row waits for a delivery report), a recognised rejection text (the row is closed as
        /// failed), an empty answer on a row more than a day old (the row is closed), or anything
        /// else (only the response is saved and the row stays Sending, to be retried).
        /// </summary>
        private static void SendPendingSMSSingle(SMSLog objSMSLog)
        {            
            try
            {
                // Same static-status rule as in SendSMSSchedule, applied to rows that were queued
                // before the setting was switched on.
                string StaticResponseId = BU.GetNameValue(eNameValue.StaticSMSStatus, 0, "");
                if (!String.IsNullOrEmpty(StaticResponseId))
                {
                    objSMSLog.SMSSendTime = IndianDateTime.Now;
                    objSMSLog.MessageId = String.Empty;
                    objSMSLog.Response = "StaticStaus : " + StaticResponseId;
                    objSMSLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSLog.eSMSResponse = (int)eSMSResponse.Fail;
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objSMSLog.SMSProviderId.Value, StaticResponseId);
                    DX.UpdateAsync(objSMSLog);
                    return;
                }

                // The provider is taken from the client's current setting, not from the row, so a
                // row is sent through whichever provider the client has now, and the row's
                // SMSProviderId is overwritten when it is closed.
                int? SMSProviderId=GetClient(objSMSLog.ClientId.Value).SMSProviderId;
                SMSProvider objSMSProvider=GetSMSProvider(SMSProviderId.Value);
                if (String.IsNullOrEmpty(objSMSLog.SMSText))
                {
                    objSMSLog.SMSProviderId = objSMSProvider.SMSProviderId;
                    objSMSLog.SMSSendTime = IndianDateTime.Now;
                    objSMSLog.MessageId = String.Empty;
                    objSMSLog.Response = "Empty Text";
                    objSMSLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSLog.eSMSResponse = (int)eSMSResponse.ClientMsgNotSent;
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.PARA_MISS.ToString());
                    DX.UpdateAsync(objSMSLog);                    
                    return;
                }
                // Sender names that are not exactly 6 characters are replaced by the client's
                // default. A null SenderName throws here, and the catch stores the exception
                // message in Response.
                if(objSMSLog.SenderName.Length!=6)
                    objSMSLog.SenderName = GetClientDefaultlSenderId(objSMSLog.ClientId.Value);

                string MessageId = String.Empty; string Response = String.Empty;               
                {
                    // Re-reads the row's status just before the gateway call. If another thread or
                    // a recheck has already moved it out of Sending, nothing is sent.
                    if (DX.SelectCount(new SMSLog { SMSLogId=objSMSLog.SMSLogId, eSMSStatus=(int)eSMSStatus.Sending })==0)
                        return;
                    objSMSLog.eSMSResponse = (int)SendSMS_AllProvider(objSMSLog, objSMSProvider, ref MessageId, ref Response);
                }
                // Only this branch sets status Sent and stores the gateway message id.
                // Delivery-report passes later look up only Sent rows marked SUBMITTED.
                if (objSMSLog.eSMSResponse == (int)eSMSResponse.Sent)
                {
                    objSMSLog.SMSProviderId = objSMSProvider.SMSProviderId;
                    objSMSLog.SMSSendTime = IndianDateTime.Now;
                    objSMSLog.MessageId = MessageId;
                    objSMSLog.Response = Response;
                    objSMSLog.eSMSStatus = (int)eSMSStatus.Sent;
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value,  eDeliveryResponse.SUBMITTED.ToString());
                    DX.Update(objSMSLog);
                }
                else if (Response.ToLower().Replace(" ", "").Contains("spamkeyword") ||                    
                    Response.ToLower().Replace(" ", "").Contains("messagesuccessfullysubmitted") ||
                    Response.ToLower().Replace(" ", "").Contains("invalidnumber"))
                {
                    int DeliveryResponseId=0;
                    if (Response.ToLower().Replace(" ", "").Contains("invalidnumber") ||Response.ToLower().Replace(" ", "").Contains("messagesuccessfullysubmitted"))
                        DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value,  eDeliveryResponse.OBlackListed.ToString()).Value;
                    else
                        DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.OSpamKeyword.ToString()).Value;
                    DX.UpdateAsync(new SMSLog
                    {
                        SMSLogId = objSMSLog.SMSLogId,
                        SMSProviderId = objSMSProvider.SMSProviderId,
                        SMSSendTime = IndianDateTime.Now,
                        eSMSStatus = (int)eSMSStatus.Completed,
                        eSMSResponse = (int)eSMSResponse.Fail,
                        DeliveryResponseId = DeliveryResponseId,
                        Response = Response
                    });
                }
                else if ((Validation.zIsNullOrEmpty(Response) || Response=="0") && objSMSLog.InsertDate.Value.AddDays(1) < IndianDateTime.Now)
                {
                    int DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.OSpamKeyword.ToString()).Value;
                    DX.UpdateAsync(new SMSLog
                    {
                        SMSLogId = objSMSLog.SMSLogId,
                        SMSProviderId = objSMSProvider.SMSProviderId,
                        SMSSendTime = IndianDateTime.Now,
                        eSMSStatus = (int)eSMSStatus.Completed,
                        eSMSResponse = (int)eSMSResponse.ClientMsgNotSent,
                        DeliveryResponseId = DeliveryResponseId,
                        Response = Response
                    });
                }
                else
                    DX.UpdateAsync(new SMSLog { SMSLogId = objSMSLog.SMSLogId, Response = Response });
            }
            catch (Exception ex)
            {
                DX.UpdateAsync(new SMSLog { SMSLogId = objSMSLog.SMSLogId, Response = ex.Message });
                Utility.FileWriteW.Error("SendPendingSMS", true, true, "", ex.Message, ex.Source, ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the gateway by ProviderCompany: value 2 and value 3 each have their own sender,
        /// and every other value uses the default gateway. IsUnicode and eSMSDisplayType must have
        /// values, because both are read without a null check.
        /// </summary>
        private static eSMSResponse SendSMS_AllProvider(SMSLog objSMSLog, SMSProvider objSMSProvider, ref String MessageId, ref String Response)
        {
            
            if (objSMSProvider.ProviderCompany == 2)
                return SendSMS_MADzUnicodeSchedule(objSMSLog.SMSText, objSMSLog.MobileNo, objSMSLog.SenderName, (eRouteType)(objSMSLog.eRouteType), objSMSLog.IsUnicode.Value, objSMSLog.ScheduleTime, objSMSProvider, (eSMSDisplayType)objSMSLog.eSMSDisplayType, ref MessageId, ref Response);
            else if(objSMSProvider.ProviderCompany == 3)
                return SendSMS_BulkSMSIndiaUnicodeSchedule(objSMSLog.SMSText, objSMSLog.MobileNo, objSMSLog.SenderName, (eRouteType)(objSMSLog.eRouteType), objSMSLog.IsUnicode.Value, objSMSLog.ScheduleTime, objSMSProvider, (eSMSDisplayType)objSMSLog.eSMSDisplayType, ref MessageId, ref Response);
            else
                return SendSMS_GatewayUnicodeSchedule(objSMSLog.SMSText, objSMSLog.MobileNo, objSMSLog.SenderName,(eRouteType)(objSMSLog.eRouteType),objSMSLog.IsUnicode.Value,objSMSLog.ScheduleTime,objSMSProvider,(eSMSDisplayType)objSMSLog.eSMSDisplayType, ref MessageId, ref Response);
            
        }

        /// <summary>
        /// Starts RefundPromoSMS(object) on a new thread for one client, or for all when ClientId
        /// is null. Errors while starting the thread are ignored.
        /// </summary>
        public static void RefundPromoSMS(int? ClientId)
        {
            try
            {
                Thread thrd = new Thread(() => RefundPromoSMS(new ClientIds() { ClientId = ClientId }));
                RefundPass = 1;
                thrd.Start();
            }
            catch { }
        }

        /// <summary>
        /// Delivery-report pass for SMSLog rows, run for at most two passes. It checks each Sent
        /// row still marked SUBMITTED through CheckDLRStatus, which sets final responses and
        /// refunds credits. It does not start while another pass runs or while any slot is sending.
        /// It stops early when sending has resumed and more than 100 rows are waiting.
        /// </summary>
        public static void RefundPromoSMS(object objClientId)
        {
            int AllowWhileSending = 100;

            // The running flag is tested and set under RefundLock, so two threads cannot both
            // start a pass.
            lock (RefundLock)
            {
                if (IsRefundingRunning)
                {
                    return;
                }
                if (IsSendingPendingSMS0 || IsSendingPendingSMS1 || IsSendingPendingSMS2 || IsSendingPendingSMS3)
                {
                    return;
                }

                IsRefundingRunning = true;
            }
            // The argument must be a ClientIds instance; the cast happens before the try block.
            int? ClientId = ((ClientIds)objClientId).ClientId;
            int? SMSLogId = ((ClientIds)objClientId).SMSLogId;
            try
            {
                RefundPass = 1;
                while (RefundPass <= 2)
                {
                    int SMSProviderId = 0;
                    DataTable dt = new DataTable();
                    // A ClientId, or else an SMSLogId, identifies the provider whose SUBMITTED
                    // response id is used to filter rows. With neither given, SMSProviderId stays
                    // 0 and the stored query returns submitted rows for every provider.
                    if (ClientId.HasValue)
                    {
                        SMSProviderId = GetClient(ClientId.Value).SMSProviderId.Value;
                    }
                    else if (SMSLogId.HasValue)
                    {
                        SMSProviderId = Utility.Validation.zToInt(DX.Select(new SMSLog { SMSLogId = SMSLogId }, new SMSLog { SMSProviderId = 0 }).Rows[0][CS.SMSProviderId]).Value;
                    }

                    if (SMSProviderId == 0)
                    {
                        dt = DX.Select(new Query { DeliveryResponseName = "SUBMITTED", eSMSStatus = (int)eSMSStatus.Sent }, eSP.qry_SMSLogSubmitted);
                    }
                    else
                    {
                        dt = DX.Select(new SMSLog { ClientId = ClientId, DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, eDeliveryResponse.SUBMITTED.ToString()).Value, SMSLogId = SMSLogId, eSMSStatus = (int)eSMSStatus.Sent });
                    }
                    if (dt.Rows.Count > 0)
                    {
                        try
                        {
                            // Drops rows scheduled for later and orders the rest by SMSSendTime.
                            // When no row matches, CopyToDataTable throws, and the catch keeps the
                            // unfiltered table.
                            dt = dt.Select(CS.ScheduleTime+" Is Null OR " + CS.ScheduleTime +"< '" + IndianDateTime.Now +"'" , "SMSSendTime").CopyToDataTable();
                        }
                        catch { }
                        bool BreakPass = false;
                        ExpiredSMS = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            try
                            {
                                // The Sending count is queried only on every 100th row (i = 0,
                                // 100, 200 …) and only while a slot is busy, which limits the
                                // extra queries during a long pass.
                                if (IsSendingPendingSMS0 || IsSendingPendingSMS1 || IsSendingPendingSMS2 || IsSendingPendingSMS3)
                                {
                                    if (i % 100 == 0)
                                    {
                                        if (DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending }) > AllowWhileSending)
                                        {
                                            BreakPass = true;
                                            break;
                                        }
                                    }
                                }
                                // Each row is checked against its own stored provider, so rows
                                // from different providers can be mixed in one pass.
                                SMSProvider objSMSProvider = GetSMSProvider(Convert.ToInt32(dt.Rows[i]["SMSProviderId"]));
                                CheckDLRAllProvider(dt.Rows[i], objSMSProvider);
                            }
                            catch { }
                        }
                        if (BreakPass)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    // The second pass queries again, so it only sees rows that the first pass left
                    // as SUBMITTED.
                    RefundPass++;
                }
                RefundPass = 1;
            }
            catch
            {
            }
            IsRefundingRunning = false;
        }

        /// <summary>
        /// Checks delivery reports at once, on the calling thread, for the rows selected by the
        /// given client and log id. When IsRecheckResponse is true the response and status filters
        /// are dropped, so rows in any state, including completed ones, are polled again. Otherwise
        /// SMSProviderId is needed to find the SUBMITTED response id. All errors are ignored.
        /// </summary>
        public static void RefundPromoSMSSingle(object objClientId, bool IsRecheckResponse)
        {
            int? ClientId = ((ClientIds)objClientId).ClientId;
            int? SMSLogId = ((ClientIds)objClientId).SMSLogId;
            int? SMSProviderId = ((ClientIds)objClientId).SMSProviderId;
            try
            {
                SMSLog objSMSLog = new SMSLog
                {
                    ClientId = ClientId,
                    DeliveryResponseId = IsRecheckResponse ? new Int32?() : GetDeliveryResponseId(SMSProviderId.Value, eDeliveryResponse.SUBMITTED.ToString()).Value,
                    SMSLogId = SMSLogId,
                    eSMSStatus = IsRecheckResponse ? (int?)null : (int)eSMSStatus.Sent,
                };
                DataTable dt = DX.Select(objSMSLog);
                ExpiredSMS = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SMSProvider objSMSProvider = GetSMSProvider(Convert.ToInt32(dt.Rows[i]["SMSProviderId"]));
                    CheckDLRAllProvider(dt.Rows[i], objSMSProvider);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Single entry point for delivery checks; it forwards every provider to CheckDLRStatus.
        /// </summary>
        private static void CheckDLRAllProvider(DataRow drSMSLog, SMSProvider objSMSProvider)
        {
            CheckDLRStatus(drSMSLog, objSMSProvider);
        }

        /// <summary>
        /// Sends one message through the default gateway as an HTTP GET and returns Sent only when
        /// a message id can be read from the answer. Text longer than 1000 characters is cut to
        /// 999. Of the special characters, only &amp;, # and + are encoded; the number and the
        /// sender name are fully escaped.
        /// </summary>
        private static eSMSResponse SendSMS_GatewayUnicodeSchedule(String SMSText, String MobileNo, String SMSSMSSenderName, eRouteType RouteType, bool IsUnicode, DateTime? ScheduleTime, SMSProvider objSMSProvider, eSMSDisplayType SMSDisplayType, ref String MessageId, ref String Response)
        {
            if(SMSText.Length>1000)
                SMSText=SMSText.Substring(0,999);
            // Stays true until APICall returns, so the logged "BeforeAPICall : True" means the
            // exception happened before or during the HTTP call, and False means it happened while
            // the answer was being read.
            bool IsResponseReceive = true;
            ReplaceSpecialChar_Gateway(ref SMSText, IsUnicode);
            string SMSURL = BU.SMSGatewayHubURL;            
            string APIKey = objSMSProvider.APIKey;
            try
            {
                String APIURL = SMSURL + "api/mt/SendSMS?APIKey=" + APIKey + "&number=" + Uri.EscapeDataString(MobileNo) + "&senderid=" + Uri.EscapeDataString(SMSSMSSenderName) + "&text=" + SMSText;
                // Promotional routes send channel=1 and all others send channel=2. DCS is 8 for
                // unicode and 0 otherwise.
                if (RouteType == eRouteType.Promotional)
                {
                    APIURL += "&channel=1";
                }
                else
                {
                    APIURL += "&channel=2";
                }
                APIURL = APIURL + "&DCS=" + (IsUnicode ? "8" : "0");
                
                if (SMSDisplayType == eSMSDisplayType.Flash)                
                    APIURL += "&flashsms=1";                
                else
                    APIURL += "&flashsms=0";
                // A schedule time is sent only when it is more than five minutes ahead. A time
                // three minutes ahead is dropped and the message goes out at once. The format is
                // 12-hour with AM/PM, and any "-" date separators are turned into "/".
                if (ScheduleTime.HasValue)
                    if (ScheduleTime.Value > IndianDateTime.Now.AddMinutes(5))
                        APIURL = APIURL + "&schedtime=" + ScheduleTime.Value.ToString("yyyy/MM/dd hh:mm:ss tt").Replace("-", "/");
                Response = BU.APICall(APIURL, "GET");
                IsResponseReceive = false;
                MessageId = GetGatewayMessageId(Response);
                // A bare "0" means not sent. Any other answer counts as sent only if
                // GetGatewayMessageId finds an id in it.
                if (Response == "0")
                    return eSMSResponse.NotSent;
                else
                    return Validation.zIsNullOrEmpty(MessageId) ? eSMSResponse.NotSent : eSMSResponse.Sent;
            }
            catch (Exception ex)
            {
                Utility.FileWriteW.Error("GatewayError", true, true, "" ,"BeforeAPICall : " + IsResponseReceive.ToString() + Environment.NewLine + ex.Message, ex.Source, ex.StackTrace);
                return eSMSResponse.Fail;
            }
        }
                
        

        /// <summary>
        /// Polls the provider's delivery report for one SMSLog row and writes the final delivery
        /// response. Only the first id in a comma-separated MessageId is queried. A missing id
        /// closes the row as UNDELIV. An answer that is unusable, or still pending, closes the row
        /// as NORESPONSE once it is old enough; any other answer is looked up as a response name
        /// and may trigger a refund.
        /// </summary>
        private static void CheckDLRStatus(DataRow drSMSLog, SMSProvider objSMSProvider)
        {
            string DLRMSgId = drSMSLog["MessageId"].ToString().Split(',')[0];
            if (String.IsNullOrEmpty(DLRMSgId))
            {
                DX.UpdateAsync(new SMSLog
                {
                    SMSLogId = Convert.ToInt32(drSMSLog["SMSLogId"]),
                    DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSLog["SMSProviderId"]), eDeliveryResponse.UNDELIV.ToString()).Value,
                    eSMSStatus = (int)eSMSStatus.Completed
                });
                return;
            }
            

            string result = "";
            // Each provider company has its own report endpoint and credentials, chosen by the
            // same ProviderCompany values as SendSMS_AllProvider.
            if (objSMSProvider.ProviderCompany == 2)
                result = BU.APICall(BU.MobileADZURL + "dlr.aspx?msgid=" + DLRMSgId, "GET");
            else if (objSMSProvider.ProviderCompany == 3)
                result = BU.APICall(BU.BulkSMSIndiaURL + "getDLR?username=" + objSMSProvider.UserName + "&apikey=" + objSMSProvider.APIKey + "&msgid=" + DLRMSgId, "GET");
            else
                result = BU.APICall(BU.SMSGatewayHubURL + "smsapi/checkdelivery.aspx?user=" + objSMSProvider.UserName + "&password=" + objSMSProvider.Password + "&messageid=" + DLRMSgId, "GET");
            
            // "0", an HTML page, or an invalid-login text counts as no answer; the row is only
            // expired, never refunded.
            if (result == "0" || result.StartsWith("<!DOCTYPE") || result.Replace(" ", "").Contains("Failed#InvalidLogin"))
            {
                // The row expires only when InsertDate plus one day is before today's midnight and
                // it is not scheduled in the future. A row inserted on a Monday at 15:00 is first
                // eligible on Wednesday.
                if (Convert.ToDateTime(drSMSLog["InsertDate"]).AddDays(1) < IndianDateTime.Today && (Validation.zIsNullOrEmpty(drSMSLog[CS.ScheduleTime]) || Convert.ToDateTime(drSMSLog[CS.ScheduleTime]) < IndianDateTime.Now))
                {
                    DX.UpdateAsync(new SMSLog
                    {
                        SMSLogId = Convert.ToInt32(drSMSLog["SMSLogId"]),
                        DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSLog["SMSProviderId"]), eDeliveryResponse.NORESPONSE.ToString()).Value,
                        eSMSStatus = (int)eSMSStatus.Completed
                    });
                    ExpiredSMS++;
                }
            }
            else
            {
                // For provider company 3 the JSON punctuation and the key name are stripped, so an
                // answer like [{"dlr_status":"X"}] becomes X.
                if (objSMSProvider.ProviderCompany == 3)
                {
                    result = result.Replace("[", "").Replace("{", "").Replace("\"", "").Replace(":", "").Replace("}", "").Replace("]", "").Replace("dlr_status", "");
                }
                // The spelling SUBMITED is treated as SUBMITTED.
                if (result == "SUBMITED")
                    result = eDeliveryResponse.SUBMITTED.ToString();
                // Pending and submitted answers, and an answer of "#", keep the row open until the
                // one-day limit.
                if (result.ToUpper().Contains("PENDING") || result.ToUpper().Contains("SUBMITTED")  || result.Trim()=="#")
                {
                    if (Convert.ToDateTime(drSMSLog["InsertDate"]).AddDays(1) < IndianDateTime.Today && (Validation.zIsNullOrEmpty(drSMSLog[CS.ScheduleTime]) || Convert.ToDateTime(drSMSLog[CS.ScheduleTime]) < IndianDateTime.Now))
                    {
                        DX.UpdateAsync(new SMSLog
                        {
                            SMSLogId = Convert.ToInt32(drSMSLog["SMSLogId"]),
                            DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSLog["SMSProviderId"]), eDeliveryResponse.NORESPONSE.ToString()).Value,
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                        ExpiredSMS++;
                    }
                    else
                    {
                        int DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSLog[CS.SMSProviderId]), eDeliveryResponse.SUBMITTED.ToString()).Value;
                        // The row is written only when its response id differs from SUBMITTED,
                        // which avoids an update on each poll.
                        if (Validation.zToInt(drSMSLog["DeliveryResponseId"])!=DeliveryResponseId)
                        {
                            DX.UpdateAsync(new SMSLog
                            {
                                SMSLogId = Convert.ToInt32(drSMSLog[CS.SMSLogId]),
                                DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSLog[CS.SMSProviderId]), eDeliveryResponse.SUBMITTED.ToString()).Value,
                            });
                        }
                    }
                }
                else
                {
                    // Any "#" characters are removed before the name is matched against this
                    // provider's known responses.
                    List<SMSDeliveryResponse> lstDeliveryResponse = DX.SelectList<SMSDeliveryResponse>(new SMSDeliveryResponse { DeliveryResponseName = result.Replace("#", "") ,SMSProviderId= objSMSProvider.SMSProviderId.Value});
                    if (lstDeliveryResponse.Count > 0)
                    {
                        DX.UpdateAsync(new SMSLog
                        {
                            SMSLogId = Convert.ToInt32(drSMSLog["SMSLogId"]),
                            DeliveryResponseId = lstDeliveryResponse[0].SMSDeliveryResponseId,
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                        // The status in the row is the one read before this update. A row that was
                        // already Completed, possible when IsRecheckResponse is used, is not
                        // refunded a second time. Refunds also need the client to be running on
                        // the promotional route.
                        if (lstDeliveryResponse[0].IsRefundable.Value && Convert.ToInt32(drSMSLog[CS.eSMSStatus]) != (int)eSMSStatus.Completed)
                        {
                            if (DX.SelectCount(new Client { ClientId = Convert.ToInt32(drSMSLog["ClientId"]), eStatus = (int)eSMSSubscriptionStatus.Running, eRouteType = (int)eRouteType.Promotional }) > 0)
                            {
                                RefundBalance(Convert.ToInt32(drSMSLog["ClientId"]), Convert.ToInt32(drSMSLog["SMSDeduction"]));
                            }
                        }
                    }
                    else
                    {
                        // An answer with no known name is stored through GetDeliveryResponseId,
                        // which adds it as a new non-refundable response.
                        DX.UpdateAsync(new SMSLog
                        {
                            SMSLogId = Convert.ToInt32(drSMSLog["SMSLogId"]),
                            DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value,  result.Replace("#", "")).Value,
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Gives credits back to the client's running subscription whose StartDate to EndDate range
        /// includes now, by passing a negative deduction to the balance procedure. If no
        /// subscription covers now, indexing the first match throws and the exception goes to the
        /// caller.
        /// </summary>
        private static void RefundBalance(int ClientId, int SMSDeduction)
        {
            var dt = DX.Select(new SMSSubscription { ClientId = ClientId, eStatus = (int)eSMSSubscriptionStatus.Running }, new SMSSubscription { SMSSubscriptionId = 0, StartDate = IndianDateTime.Now, EndDate = IndianDateTime.Now });
            var drRunning = dt.Select("StartDate <= '" + IndianDateTime.Now + "' AND EndDate >= '" + IndianDateTime.Now + "'");
            DX.ExeQuery(new Query { SMSSubscriptionId = Convert.ToInt32(drRunning[0]["SMSSubscriptionId"]), SMSDeduction = -1 * SMSDeduction }, eSP.qry_Custom_Update_SMSSubscription_Balance);
        }

        /// <summary>
        /// Reads the id from a JSON-like answer by text splitting, not by parsing. For example
        /// {"MessageId": "ab12", "x":1} loses its spaces and quotes to become {MessageId:ab12,x:1},
        /// and the text after "MessageId:" is cut at the first } or , to give ab12. An answer
        /// without "MessageId" yields an empty id.
        /// </summary>
        public static string GetGatewayMessageId(String result)
        {
            String ReturnMessageId = String.Empty;
            try
            {
                if (result.Contains("MessageId"))
                {
                    result = result.Replace(" ", "");
                    result = result.Replace("\"", "");
                    ReturnMessageId = result.Split(new String[] { "MessageId:" }, StringSplitOptions.None)[1];
                    ReturnMessageId = ReturnMessageId.Split(new String[] { "}", "," }, StringSplitOptions.None)[0];
                }
            }
            catch
            {
                // When "MessageId" appears without a following colon, the split has no second part
                // and the whole answer is used as the id.
                ReturnMessageId = result;
            }
            // Ids longer than 50 characters are cut to 49, for example a 60-character answer kept
            // by the catch.
            if (ReturnMessageId.Length > 50)
                ReturnMessageId = ReturnMessageId.Substring(0, 49);
            return ReturnMessageId;
        }
        /// <summary>
        /// Encodes only the characters that would break the query string, so "A&amp;B #1+2" becomes
        /// "A%26B %231%2B2". Other characters, spaces included, are left as they are. &amp; is
        /// replaced first, and the later replacements never produce a new &amp;, # or +.
        /// </summary>
        public static void ReplaceSpecialChar_Gateway(ref String MessageData, bool IsUnicode = false)
        {
            MessageData = MessageData.Replace("&", "%26");
            MessageData = MessageData.Replace("#", "%23");
            MessageData = MessageData.Replace("+", "%2B");
        }
        /// <summary>
        /// Writes each UTF-16 character as four lowercase hex digits; "Aé" becomes "004100e9".
        /// </summary>
        private static string UnicodeToHex(string UnicodeSMS)
        {
            string strhex = "";
            string strvalue = UnicodeSMS;
            for (int i = 0; i < strvalue.Length; i++)
            {
                char ch = strvalue[i];
                int tmp = ch;
                strhex += string.Format("{0:x4}", System.Convert.ToUInt32(tmp.ToString()));
            }
            return strhex;
        }
        /// <summary>
        /// Sender for provider company 3. It works like the default gateway sender: same
        /// truncation, same encoding of special characters, same five-minute schedule rule, with
        /// the schedule sent as yyyyMMddHHmm. Smstype is PROMO or TRANS by route. Sent is returned
        /// only when a msgid can be read from the answer.
        /// </summary>
        private static eSMSResponse SendSMS_BulkSMSIndiaUnicodeSchedule(String SMSText, String MobileNo, String SMSSMSSenderName, eRouteType RouteType, bool IsUnicode, DateTime? ScheduleTime, SMSProvider objSMSProvider, eSMSDisplayType SMSDisplayType, ref String MessageId, ref String Response)
        {
            if (SMSText.Length > 1000)
                SMSText = SMSText.Substring(0, 999);
            bool IsResponseReceive = true;
            ReplaceSpecialChar_Gateway(ref SMSText, IsUnicode);
            string SMSURL = BU.BulkSMSIndiaURL;
            string UserName = objSMSProvider.UserName;
            string APIKey = objSMSProvider.APIKey;
            try
            {
                String APIURL = SMSURL + "sendSMS?username=" + UserName + "&apikey=" + APIKey + "&numbers=" + Uri.EscapeDataString(MobileNo) + "&sendername=" + Uri.EscapeDataString(SMSSMSSenderName) + "&message=" + SMSText;

                if (RouteType == eRouteType.Promotional)
                    APIURL += "&smstype=PROMO";
                else
                    APIURL += "&smstype=TRANS";
                if (ScheduleTime.HasValue)
                    if (ScheduleTime.Value > IndianDateTime.Now.AddMinutes(5))
                        APIURL = APIURL + "&scheduled=" + ScheduleTime.Value.ToString("yyyyMMddHHmm");
                Response = BU.APICall(APIURL, "GET");
                IsResponseReceive = false;
                MessageId = GetBulkSMSIndiaMessageId(Response);
                if (Response == "0")
                    return eSMSResponse.NotSent;
                else
                    return Validation.zIsNullOrEmpty(MessageId) ? eSMSResponse.NotSent : eSMSResponse.Sent;
            }
            catch (Exception ex)
            {
                Utility.FileWriteW.Error("BulkSMSIndiaError", true, true, "", "BeforeAPICall : " + IsResponseReceive.ToString() + Environment.NewLine + ex.Message, ex.Source, ex.StackTrace);
                return eSMSResponse.Fail;
            }
        }
        /// <summary>
        /// Same text-splitting extraction as GetGatewayMessageId, using the key "msgid:". For
        /// example {"msgid": "77"} gives 77. The same rule applies: catch keeps the whole answer,
        /// and ids over 50 characters are cut to 49.
        /// </summary>
        public static string GetBulkSMSIndiaMessageId(String result)
        {
            String ReturnMessageId = String.Empty;
            try
            {
                if (result.Contains("msgid"))
                {
                    result = result.Replace(" ", "");
                    result = result.Replace("\"", "");
                    ReturnMessageId = result.Split(new String[] { "msgid:" }, StringSplitOptions.None)[1];
                    ReturnMessageId = ReturnMessageId.Split(new String[] { "}", "," }, StringSplitOptions.None)[0];
                }
            }
            catch
            {
                ReturnMessageId = result;
            }
            if (ReturnMessageId.Length > 50)
                ReturnMessageId = ReturnMessageId.Substring(0, 49);
            return ReturnMessageId;
        }


        /// <summary>
        /// Sender for provider company 2. The whole answer is the message id, so only a numeric
        /// answer that is not zero counts as Sent: "12345" is Sent with id 12345, while "0" or any
        /// text is NotSent. Promotional rows use route2 and others route3; unicode=1 is added only
        /// for unicode text. The schedule rule is the same five minutes, in yyyy-MM-dd HH:mm:ss
        /// format.
        /// </summary>
        private static eSMSResponse SendSMS_MADzUnicodeSchedule(String SMSText, String MobileNo, String SMSSMSSenderName, eRouteType RouteType, bool IsUnicode, DateTime? ScheduleTime, SMSProvider objSMSProvider, eSMSDisplayType SMSDisplayType, ref String MessageId, ref String Response)
        {
            if (SMSText.Length > 1000)
                SMSText = SMSText.Substring(0, 999);
            bool IsResponseReceive = true;
            ReplaceSpecialChar_Gateway(ref SMSText, IsUnicode);
            string SMSURL = BU.MobileADZURL + "smsapi.aspx";
            string UserName = objSMSProvider.UserName;
            string Password = objSMSProvider.Password;
            string APIKey =objSMSProvider.APIKey;
            try
            {
                String APIURL = SMSURL + "?username=" + UserName + "&password=" + Password + "&to=" + Uri.EscapeDataString(MobileNo) + "&sender=" + Uri.EscapeDataString(SMSSMSSenderName) + "&message=" + SMSText;
                
                if (RouteType == eRouteType.Promotional)
                {
                    APIURL += "&route=route2";
                }                
                else
                {
                    APIURL += "&route=route3";
                }
                APIURL = APIURL + (IsUnicode ? "&unicode=1" : "");                
                if (ScheduleTime.HasValue)
                    if (ScheduleTime.Value > IndianDateTime.Now.AddMinutes(5))
                        APIURL = APIURL + "&datetime=" + ScheduleTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace("/", "-");
                Response = BU.APICall(APIURL, "GET");
                IsResponseReceive = false;
                MessageId = Response;
                if (Validation.zIsNumber(Response))
                {
                    if (Validation.zToInt(Response) == 0)
                        return eSMSResponse.NotSent;                    
                    else
                        return Validation.zIsNullOrEmpty(MessageId) ? eSMSResponse.NotSent : eSMSResponse.Sent;
                }
                else
                {
                    return eSMSResponse.NotSent;
                }
            }
            catch (Exception ex)
            {
                Utility.FileWriteW.Error("MADzError", true, true, "", "BeforeAPICall : " + IsResponseReceive.ToString() + Environment.NewLine + ex.Message, ex.Source, ex.StackTrace);
                return eSMSResponse.Fail;
            }
        }

        /// <summary>
        /// Runs the WA wish generator on a new thread. The request's HttpContext is passed along
        /// because GetWAFiles maps paths and builds file links from it.
        /// </summary>
        public static void SetAutoWAWish(HttpContext currentContext)
        {
            Thread t = new Thread(() => SetAutoWishWAThread(currentContext));
            t.Priority = System.Threading.ThreadPriority.Normal;
            t.Start();
        }

        /// <summary>
        /// Queues WA messages for today's pending client events that have a template, between 08:00
        /// and 22:00. For each event it finds the client's auto-wish member groups, adds one
        /// pending message row for each active member with a 10-digit number, and marks the event
        /// WishSent when at least one row was queued. It then starts the auto SMS senders.
        /// </summary>
        public static void SetAutoWishWAThread(HttpContext currentContext)
        {
            // Outside 08:00–22:00 the method returns before any query, so events wait for the next
            // call inside the window.
            if (IndianDateTime.Now.TimeOfDay < new TimeSpan(08, 00, 00) || IndianDateTime.Now.TimeOfDay > new TimeSpan(22, 00, 00))
                return;

            if (IsSetAutoWAWishRunning)
                return;

            // Loads pending, auto-wish events for today for running SMS clients. The WA and SMS
            // generators use the same query, and each marks the events it handles as WishSent.
            DataTable dt = DX.Select(new Query { eStatus = (int)eSMSSubscriptionStatus.Running, IsSMSClient = true, SMSDate= IndianDateTime.Today, eAutoWish = (int)eYN.YES, eWishStatus = (int)eWishStatus.Pending }, eSP.qry_SMSClientEventGroupMember);

            IsSetAutoWAWishRunning = true;
            if (dt.Rows.Count > 0)
            {
                IsSetAutoWAWishRunning = true;
                int SystemAdminUserId = GetSystemAdminUserId();
                foreach (DataRow dr in dt.Select(CS.SMSTemplateId + " Is Not Null"))
                {
                    int ClientId = Validation.zToIntVal(dr[CS.ClientId]);
                    string ClientCountryCode = ZU.GetClientCountryCode(ClientId);
                    string SMSText = dr[CS.SMSText].ToString();
                    List<SMSMemberGroup> lstSMSMemberGroup = DX.SelectList<SMSMemberGroup>(new SMSMemberGroup { ClientId = ClientId, IsAutoEventWish = true });
                    if (lstSMSMemberGroup.Count == 0)
                        continue;

                    // An empty OrganizationId is stored when the client has no organization row.
                    string OrganizationId = "";
                    List<ZohoOrganization> lstZohoOrganization = DX.SelectList<ZohoOrganization>(new ZohoOrganization { ClientId = ClientId });
                    if (lstZohoOrganization.Count > 0)
                        OrganizationId = lstZohoOrganization[0].OrganizationId;

                    int MemberSent = 0;
                    int MemberSkipB = 0;
                    foreach (SMSMemberGroup objSMSMemberGroup in lstSMSMemberGroup)
                    {
                        List<SMSMember> lstSMSMember = DX.SelectList<SMSMember>(new SMSMember { ClientId = ClientId, SMSMemberGroupId = objSMSMemberGroup.SMSMemberGroupId, eStatus = (int)eSMSMemberStatus.Active });
                        // File links are built from the event's template, and are attached to
                        // every message as serialized ZPara JSON when a file exists.
                        List<string> lstWAFiles = GetWAFiles(Validation.zToIntVal(dr[CS.SMSTemplateId]), currentContext);
                        List<ZohoWhatsAppMsg> lstWhatsAppMsg = new List<ZohoWhatsAppMsg>();
                        foreach (SMSMember objSMSMember in lstSMSMember)
                        {
                            // The number with the country code is built before the length check.
                            // The check uses the raw MobileNo, so only stored 10-digit numbers are
                            // queued.
                            string MobileNoWOCode= BU.GetMobileNumberWithCode(objSMSMember.MobileNo,  ClientCountryCode);
                            
                            if (String.IsNullOrEmpty(objSMSMember.MobileNo) ||
                                 objSMSMember.MobileNo.Length != 10)
                            {
                                MemberSkipB++;
                                continue;
                            }

                            ZohoWhatsAppMsg ZohoWhatsAppMsg = new ZohoWhatsAppMsg
                            {
                                ClientId = ClientId,
                                OrganizationId = OrganizationId,
                                MobileNo = MobileNoWOCode,
                                NotificationText = SMSText,
                                eDownloadPDF = (int)eYN.NO,
                                InsertTime = IndianDateTime.Now,
                                LastUpdateTime = IndianDateTime.Now,
                                eWhatsAppStatus = (int)eWhatsAppStatus.Pending,
                                TryCount = 0,                               
                            };
                            if (lstWAFiles.Count > 0)
                            {
                                var patern = new ZPara
                                {
                                    lstWAFilePath = lstWAFiles
                                };
                                ZohoWhatsAppMsg.ZPara = JsonConvert.SerializeObject(patern, new
                                 JsonSerializerSettings()
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    DefaultValueHandling = DefaultValueHandling.Ignore
                                });
                            }
                            lstWhatsAppMsg.Add(ZohoWhatsAppMsg);
                            // Rows are inserted in batches once the list passes 100, that is, 101
                            // rows per insert. For 250 members: 101, 101, then the remaining 48
                            // after the loop.
                            if (lstWhatsAppMsg.Count > 100)
                            {
                                DX.Insert(lstWhatsAppMsg);
                                lstWhatsAppMsg = new List<ZohoWhatsAppMsg>();
                            }
                            MemberSent++;
                        }
                        if (lstWhatsAppMsg.Count > 0)
                            DX.Insert(lstWhatsAppMsg);
                    }
                    if (MemberSent > 0)
                        DX.Update(new SMSClientEvent { SMSClientEventId = Validation.zToIntVal(dr[CS.SMSClientEventId]), eWishStatus = (int)eWishStatus.WishSent });
                }            
            }
            // The running flag is cleared before the senders start, so a new run can begin while
            // those messages are sent.
            IsSetAutoWAWishRunning = false;
            SendPendingAutoSMSThread();
        }
        /// <summary>
        /// Returns the public link to the template's document, or an empty list when no file exists
        /// or anything fails. The expected file name is the folder enum name, "_", the template id
        /// and the stored extension, such as WhatsAppTemplateDocument_12.pdf. The link is the
        /// request's scheme (http in development mode, https otherwise), host, application path and
        /// the folder path, with ".." and "~" removed.
        /// </summary>
        private static List<string> GetWAFiles(int TeamplateId, HttpContext context)
        {
            List<string> fileNames = new List<string>();
            try
            {
                var FilePath = BU.GetFolderPath(true, ePhotoSize.Original, eFolder.WhatsAppTemplateDocument);
                // The folder is created when missing, so a new deployment returns an empty list
                // instead of throwing.
                if (!Directory.Exists(context.Server.MapPath(FilePath)))
                    Directory.CreateDirectory(context.Server.MapPath(FilePath));

                var lstTemplates = DX.SelectList<SMSTemplate>(new SMSTemplate { SMSTemplateId = TeamplateId});
                var extension = lstTemplates[0].FileExtention;
                var teamplateName = eFolder.WhatsAppTemplateDocument + "_" + TeamplateId + extension;
                var fullFilePath = FilePath + "/" + teamplateName;
                string[] files = Directory.GetFiles(context.Server.MapPath(FilePath));
                var protocol = BU.CheckDevelopeMode() ? "http://" : "https://";
                foreach (string file in files)
                {
                    var fileName = Path.GetFileName(file);
                    if (fileName.Equals(teamplateName, StringComparison.OrdinalIgnoreCase))
                    {
                        var path = context.Request.Url.Authority;
                        // Uri.Authority holds only host and port, so the scheme and application
                        // path are added here.
                        if (!path.ToLower().StartsWith("http") && !path.ToLower().StartsWith("https"))
                            path = protocol + path + context.Request.ApplicationPath;
                        var fileSavePath = path + fullFilePath.Replace("//", "##").Replace("..", "").Replace("~", "") .Replace("//","/");
                        fileNames.Add(fileSavePath);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return fileNames;
        }
        /// <summary>
        /// Runs the SMS wish generator on its own thread.
        /// </summary>
        public static void SetAutoWish()
        {
            new Thread(SetAutoWishThread).Start();
       }
       

        /// <summary>
        /// Generates SMS wishes in two stages, from 08:00 to 22:00. First, each pending event with
        /// a template gets one personalised SMS per active member of the client's auto-wish groups,
        /// skipping repeats, followed by a summary SMS to the event's own number. Second, each
        /// client's birthday members from the birthday query get the client's BirthdayWish text,
        /// and the client's contacts receive a list of who was wished.
        /// </summary>
        public static void SetAutoWishThread()
        {
            if (IndianDateTime.Now.TimeOfDay < new TimeSpan(08, 00, 00) || IndianDateTime.Now.TimeOfDay > new TimeSpan(22, 00, 00))
                return;

            if (IsSetAutoWishRunning)
                return;

            DataTable dt = DX.Select(new Query { eStatus = (int)eSMSSubscriptionStatus.Running, IsSMSClient = true, SMSDate = IndianDateTime.Today, eAutoWish = (int)eYN.YES, eWishStatus = (int)eWishStatus.Pending }, eSP.qry_SMSClientEventGroupMember);

            IsSetAutoWishRunning = true;
            if (dt.Rows.Count > 0)
            {
                IsSetAutoWishRunning = true;
                int SystemAdminUserId = GetSystemAdminUserId();
                string by = "Sent SMS: ##SentSMS##\r\nEvent: ##EventName##\r\nSMS: ##SMSText##";
                foreach (DataRow dr in dt.Select(CS.SMSTemplateId + " Is Not Null"))
                {
                    int ClientId = Validation.zToIntVal(dr[CS.ClientId]);
                    List<SMSMemberGroup> lstSMSMemberGroup = DX.SelectList<SMSMemberGroup>(new SMSMemberGroup { ClientId = ClientId, IsAutoEventWish=true });
                    if (lstSMSMemberGroup.Count == 0)
                        continue;

                    int? DesignationId = null;
                    int TotalBal = 0;
                    int RemSMS = 0;
                    DateTime EndDate = IndianDateTime.Today;
                    DateTime StartDate = IndianDateTime.Today;
                    //Get Remaining SMS & Check Sufficient SMS
                    int FindClientId = ClientId;
                    // Admin clients are charged against the system admin's subscription.
                    if (BU.IsAdmin(FindClientId))
                        FindClientId = SystemAdminUserId;
                    // DesignationId only receives the subscription id here, since the last ref
                    // parameter is the current subscription id.
                    GetRemainingAndBalSMS(FindClientId, ref TotalBal, ref RemSMS, ref StartDate, ref EndDate, ref DesignationId);
                    //Get Remaining SMS & Check Sufficient SMS
                    if (RemSMS <= 10)
                        continue;

                    string SenderName = GetClientDefaultlSenderId(ClientId);
                    int? eWATemplateName = Validation.zToInt(dr[CS.SMSTemplateId]);
                    if (!eWATemplateName.HasValue || eWATemplateName.Value == 0)
                        continue;

                    // An eUnicode value of 2 marks the template as unicode, which changes the
                    // credit count.
                    int? eMessageType = Validation.zToInt(dr[CS.eUnicode]);
                    bool IsUnicode = false;
                    if (eMessageType.HasValue && eMessageType.Value == 2)
                        IsUnicode = true;

                    int Fail = 0; int Count = 0;
                    int MemberSent = 0;
                    int MemberSkipB = 0;
                    string SMSText = string.Empty;
                    int SMSClientEventId = Validation.zToIntVal(dr[CS.SMSClientEventId]);
                    foreach (SMSMemberGroup objSMSMemberGroup in lstSMSMemberGroup)
                    {
                        List<SMSMember> lstSMSMember = DX.SelectList<SMSMember>(new SMSMember { ClientId = ClientId, SMSMemberGroupId = objSMSMemberGroup.SMSMemberGroupId, eStatus = (int)eSMSMemberStatus.Active });
                        foreach (SMSMember objSMSMember in lstSMSMember)
                        {
                            // The template is reloaded for each member, and ##ClientName##,
                            // ##MemberName## and ##DOB## are filled in. The summary uses the
                            // unfilled template text.
                            SMSText = dr[CS.SMSText].ToString();
                            string SMSText2 = SMSText;
                            SMSText2 = SMSText2.Replace("##ClientName##", dr[CS.ClientName].ToString());
                            SMSText2 = SMSText2.Replace("##MemberName##", objSMSMember.MemberName);
                            SMSText2 = SMSText2.Replace("##DOB##", objSMSMember.DOB.ToString());
							
                            if (String.IsNullOrEmpty(objSMSMember.MobileNo) ||
                                 objSMSMember.MobileNo.Length != 10)
                            {
                                MemberSkipB++;
                                continue;
                            }
							
                            // A member is skipped when an SMSAutoLog row already exists with the
                            // same number, event, filled text and sender. Running the generator
                            // again on the same day therefore does not repeat a wish.
                            if (DX.SelectCount(new SMSAutoLog { MobileNo = objSMSMember.MobileNo, EventId = SMSClientEventId, SMSText = SMSText2, SenderName = SenderName }) == 0)
                            {
                                if (SendAutoSMS(ClientId, Validation.zToIntVal(dr[CS.SMSProviderId]), Validation.zToIntVal(dr[CS.eRouteType]), objSMSMember.MobileNo, SMSText2, Validation.zToIntVal(dr[CS.SMSTemplateId]),IsUnicode,SenderName,SMSClientEventId, eSMSSource.EventWish))
                                    MemberSent++;
                                else
                                    Fail++;
                                Count++;
                            }                                  
                        }
                    }

                    if (MemberSent > 0)
                    {
                        string SummaryText = by.Replace("##SentSMS##", MemberSent.ToString());
                        SummaryText = SummaryText.Replace("##EventName##", dr[CS.SMSEventName].ToString());
                        SummaryText = SummaryText.Replace("##SMSText##", SMSText);
                        // The summary goes to the number in the event row, is always plain text,
                        // and is logged with source EventWishSummary, so it is counted and charged
                        // like any other auto SMS.
                        SendAutoSMS(ClientId, Validation.zToIntVal(dr[CS.SMSProviderId]), Validation.zToIntVal(dr[CS.eRouteType]), dr[CS.MobileNo].ToString(), SummaryText, Validation.zToIntVal(dr[CS.SMSTemplateId]),false, SenderName, SMSClientEventId, eSMSSource.EventWishSummary);
                        DX.Update(new SMSClientEvent { SMSClientEventId = Validation.zToIntVal(dr[CS.SMSClientEventId]), eWishStatus = (int)eWishStatus.WishSent });
                    }
                }                
            }

            DataTable dtMembers = DX.Select(new Query { }, eSP.qry_SMSMember_Birthday);
            // ToTable(true, ClientId) gives one row per distinct client, so each client's birthday
            // members are handled together.
            foreach (DataRow drClientGroup in new DataView(dtMembers).ToTable(true, new String[] { CS.ClientId }).Rows)
            {
                String SendPerforermedBirthday = "";
                int CountSendBirthday = 0;
                int ClientId = Validation.zToIntVal(drClientGroup[CS.ClientId]);
                string SenderName = GetClientDefaultlSenderId(ClientId);
                // A client id from the birthday query that has no Client row makes indexing the
                // first element throw, which ends the birthday stage.
                Client objClient = DX.SelectList<Client>(new Client { ClientId = ClientId })[0];
                foreach (DataRow drClient in dtMembers.Select(CS.ClientId + "=" + ClientId))
                {
                    String BirthdayWish = objClient.BirthdayWish;
                    // The text named by CS.MemberName inside the client's template is replaced
                    // with the member's name. A null BirthdayWish throws.
                    BirthdayWish = BirthdayWish.Replace(CS.MemberName, drClient[CS.MemberName].ToString());
                                  
                    // Birthday SMS use template id 0 and event id 0. The repeat check in
                    // SendPendingAutoSMSSingle then allows one birthday SMS per number per client
                    // per day.
                    if (SendAutoSMS(ClientId, objClient.SMSProviderId.Value, objClient.eRouteType.Value, drClient[CS.MobileNo].ToString(), BirthdayWish, 0,
                        objClient.eUnicodeBirthdayWish == 2, SenderName, 0, eSMSSource.BirthdayWish))
                    {
                        DX.Update(new SMSMember { SMSMemberId = Validation.zToIntVal(drClient[CS.SMSMemberId]), LastBirthdayWish = IndianDateTime.Now });
                        SendPerforermedBirthday = SendPerforermedBirthday + drClient[CS.MemberName].ToString() + " :" + drClient[CS.MobileNo].ToString() + "\n";
                        CountSendBirthday++;
                    }
                }
                if (CountSendBirthday > 0)
                {
                    // The summary reads, for example, "Today's Birthday (2):" followed by one
                    // "name :number" line per member.
                    SendPerforermedBirthday = "Today's Birthday (" + CountSendBirthday +"):\n" + SendPerforermedBirthday;
                    DataTable dtContacts = DX.Select(new Query { ParentId = ClientId, eParentType = (int)eParentType.Client }, eSP.qry_Contacts);
                    // The summary goes through the prompt SMSLog path to every contact row, with
                    // the column named by CS.ContactText as the number.
                    SendSMS(dtContacts, CS.ContactText, SendPerforermedBirthday, ClientId, eSMSTreatment.Buffered);
                }
            }
            IsSetAutoWishRunning = false;
            SendPendingAutoSMSThread();
        }

        /// <summary>
        /// Queues one auto SMS: checks a 10-digit number and more than 10 remaining credits,
        /// deducts credits, and inserts an SMSAutoLog row, then starts the auto senders. It returns
        /// false on a bad number, low balance or an exception. It returns true once the row has
        /// been built, even when the insert itself failed and was logged.
        /// </summary>
        public static bool SendAutoSMS(int ClientId, int SMSProviderId, int eRouteType, string MobileNo, string SMSText, int SMSTemplateId, bool IsUnicode, string SMSSMSSenderName, int EventId, eSMSSource SMSSource)
        {
            try
            {
                if (String.IsNullOrEmpty(MobileNo) ||  MobileNo.Length != 10)
                    return false;
                int TotalBal = 0;
                int RemSMS = 0;
                DateTime StartDate = IndianDateTime.Today; DateTime EndDate = IndianDateTime.Today;
                int? SMSSubscriptionId=null;
                //Get Remaining SMS & Check Sufficient SMS
                int FindClientId = ClientId;
                if (BU.IsAdmin(FindClientId))
                    FindClientId = GetSystemAdminUserId();
                GetRemainingAndBalSMS(FindClientId, ref TotalBal, ref RemSMS, ref StartDate, ref EndDate, ref SMSSubscriptionId);
                if (RemSMS <= 10)
                    return false;

                int DeductSMS = GetSMSDeducation(SMSText.Length, IsUnicode);

                if (String.IsNullOrEmpty(SMSSMSSenderName))
                    SMSSMSSenderName = GetClientDefaultlSenderId(ClientId);
                SMSAutoLog objSMSLog = new SMSAutoLog
                {
                    eSMSStatus = (int)eSMSStatus.Sending,
                    eSMSResponse = (int)eSMSResponse.Sent,
                    ClientId = ClientId,
                    MobileNo = MobileNo,
                    SMSText = SMSText,
                    SMSSendTime = IndianDateTime.Now,
                    InsertDate = IndianDateTime.Now,
                    eSMSSource = (int)SMSSource,
                    SMSDeduction = DeductSMS,
                    SenderName = SMSSMSSenderName,
                    eRouteType = eRouteType,
                    DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, eDeliveryResponse.SUBMITTED.ToString()).Value,
                    IsUnicode = IsUnicode,
                    SMSProviderId = SMSProviderId,
                    EventId = EventId,
                    MessageId = String.Empty,
                    Response = String.Empty,
                    SMSTemplateId = SMSTemplateId,
                    eSMSDisplayType = (int)eSMSDisplayType.Normal
                };
                
                string StaticResponseId = BU.GetNameValue(eNameValue.StaticSMSStatus, 0, "");
                if (!String.IsNullOrEmpty(StaticResponseId))
                {
                    objSMSLog.Response = "StaticStaus : " + StaticResponseId;
                    objSMSLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSLog.eSMSResponse = (int)eSMSResponse.Fail;
                    objSMSLog.SMSDeduction = 0;
                    objSMSLog.DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, StaticResponseId);
                }
                else
                {
                    // A number that fails zIsMobile is stored as completed with INVALIDMOBILEZ and
                    // is never sent, but credits are still deducted for it below.
                    if (Validation.zIsMobile(MobileNo))
                    {
                        objSMSLog.DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, eDeliveryResponse.PENDINGZ.ToString());
                    }
                    else
                    {
                        objSMSLog.DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, eDeliveryResponse.INVALIDMOBILEZ.ToString());
                        objSMSLog.eSMSStatus = (int)eSMSStatus.Completed;
                    }
                    // The deduction happens for every non-static row, before the insert.
                    DX.ExeQuery(new Query { SMSSubscriptionId = SMSSubscriptionId, SMSDeduction = DeductSMS }, eSP.qry_Custom_Update_SMSSubscription_Balance);
                }
                
                int Ok = 0;
                try
                {
                    Ok = DX.Insert(objSMSLog);
                }
                catch (Exception ex)
                {
                    Utility.FileWriteW.Error("SendSMSEvent", true, true, "", ex.Message, ex.Source, ex.StackTrace);
                }

                // Senders are started unless both the even and the odd worker are already running.
                if (!IsSendingPendingAutoSMSEven || !IsSendingPendingAutoSMSOdd)
                    SendPendingAutoSMSThread();

                return true;

            }
            catch (Exception ex)
            {
                Utility.FileWriteW.Error("SendSMSEvent", true, true, "", ex.Message, ex.Source, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Starts the even and odd auto workers when any SMSAutoLog row is Sending, each only if
        /// its flag is clear. The flags are set inside the new threads; the per-row claim keeps two
        /// workers from sending the same row at once.
        /// </summary>
        public static void SendPendingAutoSMSThread()
        {
            if (DX.SelectCount(new SMSAutoLog { eSMSStatus = (int)eSMSStatus.Sending }) == 0)
                return;

            if (!IsSendingPendingAutoSMSEven)
                new Thread(SendPendingAutoSMSEven).Start();
            if (!IsSendingPendingAutoSMSOdd)
                new Thread(SendPendingAutoSMSOdd).Start();
        }

        /// <summary>
        /// Sends even-numbered SMSAutoLog rows, in the order the query returns them, for up to
        /// three rounds or until a round finds nothing. If it found rows, it starts a
        /// delivery-report pass afterwards.
        /// </summary>
        private static void SendPendingAutoSMSEven()
        {
            IsSendingPendingAutoSMSEven=true;
            bool IsDataFound = false;
            int i = 0;
            try
            {
                while (IsSendingPendingAutoSMSEven && i<3)
                {
                    var lstSMSLog = DX.SelectList<SMSAutoLog>(new SMSAutoLog { eSMSStatus = (int)eSMSStatus.Sending });                    
                    if (lstSMSLog.Count == 0)
                    {
                        break;
                    }
                    IsDataFound = true;
                    foreach (SMSAutoLog objSMSLog in lstSMSLog)
                    {

                        // The odd worker reads the same rows, so only the parity test and the
                        // claim keep the two workers apart.
                        if (objSMSLog.SMSAutoLogId % 2 == 0 && ClaimId(lstSMSAutoLogId, objSMSLog.SMSAutoLogId.Value))
                        {
                            SendPendingAutoSMSSingle(objSMSLog);
                            ReleaseId(lstSMSAutoLogId, objSMSLog.SMSAutoLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingAutoSMSEven = false;

            if (IsDataFound)
                CheckDLRAutoSMS(null);
        }
        /// <summary>
        /// Odd-numbered counterpart of SendPendingAutoSMSEven. Rows are sorted by SMSAutoLogId
        /// descending, so newer odd rows are sent first.
        /// </summary>
        private static void SendPendingAutoSMSOdd()
        {
            IsSendingPendingAutoSMSOdd = true;
            bool FindData = false;
            int i = 0;
            try
            {
                i = 0;
                while (IsSendingPendingAutoSMSOdd && i<3) 
                {
                    DataTable dt = DX.Select(new SMSAutoLog { eSMSStatus = (int)eSMSStatus.Sending });
                    if (dt.Rows.Count==0)
                    {
                        break;
                    }

                    FindData = true;                    
                    DataRow[] dr = dt.Select("", "SMSAutoLogId DESC");
                    var lstSMSLog = DX.SelectList<SMSAutoLog>(new SMSAutoLog(), dr);
                    foreach (SMSAutoLog objSMSLog in lstSMSLog)
                    {

                        if (objSMSLog.SMSAutoLogId % 2 != 0 && ClaimId(lstSMSAutoLogId, objSMSLog.SMSAutoLogId.Value))
                        {
                            SendPendingAutoSMSSingle(objSMSLog);
                            ReleaseId(lstSMSAutoLogId, objSMSLog.SMSAutoLogId.Value);
                        }
                    }
                    i++;
                }
            }
            catch
            {
            }
            IsSendingPendingAutoSMSOdd = false;

            if (FindData)
                CheckDLRAutoSMS(null);
        }

        /// <summary>
        /// Sends one SMSAutoLog row with the same outcome rules as SendPendingSMSSingle, plus a
        /// repeat check. Rows are closed without sending when another row for the same client,
        /// event, number and source was already handled today. The time rule for empty answers is a
        /// calendar day, not 24 hours.
        /// </summary>
        private static void SendPendingAutoSMSSingle(SMSAutoLog objSMSAutoLog)
        {
            try
            {               
                if (DX.SelectCount(new SMSAutoLog { SMSAutoLogId=objSMSAutoLog.SMSAutoLogId, eSMSStatus=(int)eSMSStatus.Sending }) == 0)
                    return;
                //Check Same SMS
                DataTable dtSameSMS = DX.Select(new SMSAutoLog { ClientId = objSMSAutoLog.ClientId, EventId = objSMSAutoLog.EventId, MobileNo = objSMSAutoLog.MobileNo, eSMSSource = objSMSAutoLog.eSMSSource});
                // The rows counted as repeats are non-Sending rows whose SMSSendTime falls between
                // today's midnight and tomorrow's. A second birthday SMS for the same number on
                // the same day is closed as REPEAT_SMS.
                DataRow[] drSameSMS = dtSameSMS.Select("eSMSStatus <> " + (int)eSMSStatus.Sending + " AND SMSSendTime > '" + IndianDateTime.Today + "'  AND SMSSendTime < '" + IndianDateTime.Today.AddDays(1) + "'", "");
                String MessageId = String.Empty;
                if (drSameSMS.Length > 0)
                {
                    objSMSAutoLog.SMSSendTime = IndianDateTime.Now;
                    objSMSAutoLog.MessageId = MessageId;
                    objSMSAutoLog.Response = "Repeate SMS For Same Event";
                    objSMSAutoLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSAutoLog.DeliveryResponseId= GetDeliveryResponseId(objSMSAutoLog.SMSProviderId.Value, eDeliveryResponse.REPEAT_SMS.ToString()).Value;
                    DX.UpdateAsync(objSMSAutoLog);                        
                    return;
                }
                //Check Same SMS
                

                String StaticResponseId = BU.GetNameValue(eNameValue.StaticSMSStatus, 0, "");
                if (!String.IsNullOrEmpty(StaticResponseId))
                {
                    objSMSAutoLog.SMSSendTime = IndianDateTime.Now;
                    objSMSAutoLog.MessageId = MessageId;
                    objSMSAutoLog.Response = "StaticStaus : " + StaticResponseId;
                    objSMSAutoLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSAutoLog.eSMSResponse = (int)eSMSResponse.Fail;
                    objSMSAutoLog.DeliveryResponseId = GetDeliveryResponseId(objSMSAutoLog.SMSProviderId.Value, StaticResponseId);
                    DX.UpdateAsync(objSMSAutoLog);
                    return;
                }


                int? SMSProviderId = GetClient(objSMSAutoLog.ClientId.Value).SMSProviderId;
                SMSProvider objSMSProvider = GetSMSProvider(SMSProviderId.Value);
                
                if (String.IsNullOrEmpty(objSMSAutoLog.SMSText))
                {
                    objSMSAutoLog.SMSProviderId = objSMSProvider.SMSProviderId;
                    objSMSAutoLog.SMSSendTime = IndianDateTime.Now;
                    objSMSAutoLog.MessageId = MessageId;
                    objSMSAutoLog.Response = "Empty Text";
                    objSMSAutoLog.eSMSStatus = (int)eSMSStatus.Completed;
                    objSMSAutoLog.eSMSResponse = (int)eSMSResponse.ClientMsgNotSent;
                    objSMSAutoLog.DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.PARA_MISS.ToString());
                    DX.UpdateAsync(objSMSAutoLog);
                    return;
                }
                if (objSMSAutoLog.SenderName.Length != 6)
                    objSMSAutoLog.SenderName = GetClientDefaultlSenderId(objSMSAutoLog.ClientId.Value);

                string Response = String.Empty;

                // The auto row is converted to SMSLog shape, so the same provider senders serve
                // both tables.
                objSMSAutoLog.eSMSResponse = (int)SendSMS_AllProvider(DX.ConvertSMSAutoLogToSMSLog(objSMSAutoLog), objSMSProvider, ref MessageId, ref Response);
                if (objSMSAutoLog.eSMSResponse == (int)eSMSResponse.Sent)
                {
                    objSMSAutoLog.SMSProviderId = objSMSProvider.SMSProviderId;
                    objSMSAutoLog.SMSSendTime = IndianDateTime.Now;
                    objSMSAutoLog.MessageId = MessageId;
                    objSMSAutoLog.Response = Response;
                    objSMSAutoLog.eSMSStatus = (int)eSMSStatus.Sent;
                    objSMSAutoLog.DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value,  eDeliveryResponse.SUBMITTED.ToString()).Value;
                    DX.Update(objSMSAutoLog);
                }
                else if (Response.ToLower().Replace(" ", "").Contains("spamkeyword") ||
                    Response.ToLower().Replace(" ", "").Contains("messagesuccessfullysubmitted") ||
                    Response.ToLower().Replace(" ", "").Contains("invalidnumber"))
                {
                    int DeliveryResponseId = 0;
                    if (Response.ToLower().Replace(" ", "").Contains("invalidnumber") || Response.ToLower().Replace(" ", "").Contains("messagesuccessfullysubmitted"))
                        DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.OBlackListed.ToString()).Value;
                    else
                        DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.OSpamKeyword.ToString()).Value;
                    DX.UpdateAsync(new SMSAutoLog
                    {
                        SMSAutoLogId = objSMSAutoLog.SMSAutoLogId,
                        SMSProviderId = objSMSProvider.SMSProviderId,
                        SMSSendTime = IndianDateTime.Now,
                        eSMSStatus = (int)eSMSStatus.Completed,
                        eSMSResponse = (int)eSMSResponse.Fail,
                        DeliveryResponseId = DeliveryResponseId,
                        Response = Response
                    });
                }
                else if ((Validation.zIsNullOrEmpty(Response) || Response == "0") && objSMSAutoLog.InsertDate.Value.Date != IndianDateTime.Today.Date)
                {
                    int DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value, eDeliveryResponse.OSpamKeyword.ToString()).Value;
                    DX.UpdateAsync(new SMSAutoLog
                    {
                        SMSAutoLogId = objSMSAutoLog.SMSAutoLogId,
                        SMSProviderId = objSMSProvider.SMSProviderId,
                        SMSSendTime = IndianDateTime.Now,
                        eSMSStatus = (int)eSMSStatus.Completed,
                        eSMSResponse = (int)eSMSResponse.Fail,
                        DeliveryResponseId = DeliveryResponseId,
                        Response = Response
                    });
                }
                else
                    DX.UpdateAsync(new SMSAutoLog { SMSAutoLogId = objSMSAutoLog.SMSAutoLogId, Response = Response });               
            }
            catch (Exception ex)
            {
                DX.UpdateAsync(new SMSAutoLog { SMSAutoLogId = objSMSAutoLog.SMSAutoLogId, Response = ex.Message});
                Utility.FileWriteW.Error("SendSMSAutoLogSMS", true, true, "",ex.Message, ex.Source, ex.StackTrace);
            }
        }

        /// <summary>
        /// Auto-log counterpart of GetRemainingSMS. It stores the count of Sent, SUBMITTED rows in
        /// RefundRemainAutoSMS.
        /// </summary>
        public static Int32 GetRemainingAutoSMS()
        {
            RefundRemainAutoSMS= Utility.Validation.zToInt(DX.Select(new Query { DeliveryResponseName = "SUBMITTED",eSMSStatus=(int)eSMSStatus.Sent }, eSP.qry_SMSAutoLogSubmittedCount).Rows[0][0]).Value;
            return RefundRemainAutoSMS;
        }

        /// <summary>
        /// Starts CheckDLRAutoSMS(object) on a new thread, passing a ClientIds with the given
        /// client, or with null for all clients.
        /// </summary>
        public static void CheckDLRAutoSMS(int? ClientId)
        {
            try
            {
                AutoRefundPass = 1;
                ParameterizedThreadStart pts = new ParameterizedThreadStart(CheckDLRAutoSMS);
                Thread thrd = new Thread(pts);
                thrd.Start(new ClientIds() { ClientId = ClientId });
            }
            catch { }
        }
        /// <summary>
        /// Delivery-report pass for SMSAutoLog rows, newest first, for at most two passes. It does
        /// not start while either auto worker is sending, and it stops as soon as one starts. Final
        /// responses and refunds are set by CheckAutoeSMSStatus.
        /// </summary>
        public static void CheckDLRAutoSMS(object objClientId)
        {
            lock (RefundLock)
            {
                if (IsAutoSMSRefundingRunning || IsSendingPendingAutoSMSEven  || IsSendingPendingAutoSMSOdd)
                {
                    return;
                }

                IsAutoSMSRefundingRunning = true;
            }
            // Reads ClientIds, not AutoClientIds. SMSLogId here is matched against SMSAutoLogId.
            int? ClientId = ((ClientIds)objClientId).ClientId;
            int? SMSLogId = ((ClientIds)objClientId).SMSLogId;
            try
            {
                AutoRefundPass = 1;
                while (AutoRefundPass<=2)
                {
                    int SMSProviderId = 0;                
                    if (ClientId.HasValue)
                    {
                        SMSProviderId = GetClient(ClientId.Value).SMSProviderId.Value;                    
                    }
                    else if (SMSLogId.HasValue)
                    {
                        SMSProviderId = Utility.Validation.zToInt(DX.Select(new SMSAutoLog { SMSAutoLogId = SMSLogId }, new SMSAutoLog { SMSProviderId = 0 }).Rows[0][CS.SMSProviderId]).Value;
                    }
                    DataTable dt = new DataTable();
                    if (SMSProviderId == 0)
                    {
                        dt = DX.Select(new Query { DeliveryResponseName = "SUBMITTED", eSMSStatus = (int)eSMSStatus.Sent }, eSP.qry_SMSAutoLogSubmitted);
                    }
                    else
                    {
                        dt = DX.Select(new SMSAutoLog { ClientId = ClientId, DeliveryResponseId = GetDeliveryResponseId(SMSProviderId, eDeliveryResponse.SUBMITTED.ToString()).Value, SMSAutoLogId = SMSLogId, eSMSStatus = (int)eSMSStatus.Sent });
                    }
                    if(dt.Rows.Count > 0)
                     {
                        try
                        {
                            // Sorting by SMSSendTime descending checks the most recent messages
                            // first. An empty result leaves the table as it was.
                            dt = dt.Select("", "SMSSendTime DESC").CopyToDataTable();
                        }
                        catch { }
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            try
                            {
                                if (IsSendingPendingAutoSMSEven || IsSendingPendingAutoSMSOdd)
                                {
                                    break;
                                }
                                SMSProvider objSMSProvider = GetSMSProvider(Convert.ToInt32(dt.Rows[i]["SMSProviderId"]));
                                CheckAutoeSMSStatus(dt.Rows[i], objSMSProvider);
                            }
                            catch { }
                           
                        }
                        if (IsSendingPendingAutoSMSEven || IsSendingPendingAutoSMSOdd)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    AutoRefundPass++;
                }
                AutoRefundPass = 1;
            }
            catch
            {
            }
            IsAutoSMSRefundingRunning = false;
        }
        
        /// <summary>
        /// Checks delivery reports at once, on the calling thread, for SMSAutoLog rows. It works
        /// like RefundPromoSMSSingle but takes an AutoClientIds. With IsRecheckResponse true, rows
        /// in any state are polled again.
        /// </summary>
        public static void CheckDLRAutoSMSSingle(object objClientId, bool IsRecheckResponse)
        {
            int? ClientId = ((AutoClientIds)objClientId).ClientId;
            int? SMSLogId = ((AutoClientIds)objClientId).SMSAutoLogId;
            int? SMSProviderId = ((AutoClientIds)objClientId).SMSProviderId;
            try
            {
                SMSAutoLog objSMSLog = new SMSAutoLog
                {
                    ClientId = ClientId,
                    DeliveryResponseId = IsRecheckResponse ? new Int32?() : GetDeliveryResponseId(SMSProviderId.Value, eDeliveryResponse.SUBMITTED.ToString()).Value,
                    SMSAutoLogId = SMSLogId,
                    eSMSStatus = IsRecheckResponse ? (int?)null : (int)eSMSStatus.Sent,
                };
                DataTable dt = DX.Select(objSMSLog);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SMSProvider objSMSProvider = GetSMSProvider(Convert.ToInt32(dt.Rows[i]["SMSProviderId"]));
                    CheckAutoeSMSStatus(dt.Rows[i], objSMSProvider);
                }
            }
            catch
            {
            }
        }        

        /// <summary>
        /// Auto-log counterpart of CheckDLRStatus. The rules are the same, with three differences:
        /// the one-day expiry ignores ScheduleTime, ExpiredSMS is not counted, and the refund is
        /// written here through ExeNonQuery instead of RefundBalance.
        /// </summary>
        private static void CheckAutoeSMSStatus(DataRow drSMSAutoLog, SMSProvider objSMSProvider)
        {
            string DLRMSgId = drSMSAutoLog["MessageId"].ToString().Split(',')[0];
            if (String.IsNullOrEmpty(DLRMSgId))
            {
                DX.UpdateAsync(new SMSAutoLog
                {
                    SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                    DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSAutoLog["SMSProviderId"]), eDeliveryResponse.UNDELIV.ToString()).Value,
                    eSMSStatus = (int)eSMSStatus.Completed
                });
                return;
            }

            string result = "";
            if (objSMSProvider.ProviderCompany == 2)
                result = BU.APICall(BU.MobileADZURL + "dlr.aspx?msgid=" + DLRMSgId, "GET");
            else if (objSMSProvider.ProviderCompany == 3)
                result = BU.APICall(BU.BulkSMSIndiaURL + "getDLR?username=" + objSMSProvider.UserName + "&apikey=" + objSMSProvider.APIKey + "&msgid=" + DLRMSgId, "GET");
            else
                result = BU.APICall(BU.SMSGatewayHubURL + "smsapi/checkdelivery.aspx?user=" + objSMSProvider.UserName + "&password=" + objSMSProvider.Password + "&messageid=" + DLRMSgId, "GET");
            
            if (result == "0" || result.StartsWith("<!DOCTYPE") || result.Replace(" ", "").Contains("Failed#InvalidLogin"))
            {
                // The expiry is again InsertDate plus one day before today's midnight, so a row
                // needs at least one full calendar day between insertion and expiry.
                if (Convert.ToDateTime(drSMSAutoLog["InsertDate"]).AddDays(1) < IndianDateTime.Today)
                {
                    DX.UpdateAsync(new SMSAutoLog
                    {
                        SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                        DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSAutoLog["SMSProviderId"]), eDeliveryResponse.NORESPONSE.ToString()).Value,
                        eSMSStatus = (int)eSMSStatus.Completed
                    });
                }
            }
            else
            {
                if (objSMSProvider.ProviderCompany == 3)
                {
                    result = result.Replace("[", "").Replace("{", "").Replace("\"", "").Replace(":", "").Replace("}", "").Replace("]", "").Replace("dlr_status", "");
                }
                if (result == "SUBMITED")
                    result = eDeliveryResponse.SUBMITTED.ToString();
                if (result.ToUpper().Contains("PENDING") || result.ToUpper().Contains("SUBMITTED") || result.Trim()=="#")
                {
                    if (Convert.ToDateTime(drSMSAutoLog["InsertDate"]).AddDays(1) < IndianDateTime.Today)
                    {
                        DX.UpdateAsync(new SMSAutoLog
                        {
                            SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                            DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSAutoLog["SMSProviderId"]), eDeliveryResponse.NORESPONSE.ToString()).Value,
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                    }
                    else
                    {
                        int DeliveryResponseId = GetDeliveryResponseId(Convert.ToInt32(drSMSAutoLog["SMSProviderId"]), eDeliveryResponse.SUBMITTED.ToString()).Value;
                        if (Validation.zToInt(drSMSAutoLog["DeliveryResponseId"])!=DeliveryResponseId)
                        {
                            DX.UpdateAsync(new SMSAutoLog
                            {
                                SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                                DeliveryResponseId = DeliveryResponseId
                            });
                        }
                    }
                }
                else
                {
                    List<SMSDeliveryResponse> lstDeliveryResponse = DX.SelectList<SMSDeliveryResponse>(new SMSDeliveryResponse { DeliveryResponseName = result.Replace("#", ""), SMSProviderId= objSMSProvider.SMSProviderId.Value });

                    if (lstDeliveryResponse.Count > 0)
                    {
                        DX.UpdateAsync(new SMSAutoLog
                        {
                            SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                            DeliveryResponseId = lstDeliveryResponse[0].SMSDeliveryResponseId,
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                        // Refunds only when the matched response is refundable, the row was not
                        // already Completed, and the client is running on the promotional route.
                        // The credits go to the subscription that covers now, and indexing the
                        // first match throws when none does.
                        if (lstDeliveryResponse[0].IsRefundable.Value && Convert.ToInt32(drSMSAutoLog[CS.eSMSStatus]) != (int)eSMSStatus.Completed)
                        {
                            if (DX.SelectCount(new Client { ClientId = Convert.ToInt32(drSMSAutoLog["ClientId"]), eStatus = (int)eSMSSubscriptionStatus.Running, eRouteType = (int)eRouteType.Promotional }) > 0)
                            {
                                var dtSMSS = DX.Select(new SMSSubscription { ClientId = Convert.ToInt32(drSMSAutoLog["ClientId"]), eStatus = (int)eSMSSubscriptionStatus.Running }, new SMSSubscription { SMSSubscriptionId = 0, StartDate = IndianDateTime.Now, EndDate = IndianDateTime.Now });
                                var dr = dtSMSS.Select("StartDate <= '" + IndianDateTime.Now + "' AND EndDate >= '" + IndianDateTime.Now + "'");
                                DX.ExeNonQuery(new Query { SMSSubscriptionId = Convert.ToInt32(dr[0]["SMSSubscriptionId"]), SMSDeduction = -1 * Convert.ToInt32(drSMSAutoLog["SMSDeduction"]) }, eSP.qry_Custom_Update_SMSSubscription_Balance);
                            }
                        }
                    }
                    else
                    {
                        DX.UpdateAsync(new SMSAutoLog
                        {
                            SMSAutoLogId = Convert.ToInt32(drSMSAutoLog["SMSAutoLogId"]),
                            DeliveryResponseId = GetDeliveryResponseId(objSMSProvider.SMSProviderId.Value,  result.Replace("#", "")),
                            eSMSStatus = (int)eSMSStatus.Completed
                        });
                    }
                }
            }                
        }        

        /// <summary>
        /// Converts text length into credits. Plain text costs 1 credit up to 160 characters, then
        /// one more per 153 characters, with a maximum of 10. Unicode costs 1 up to 70, then one
        /// more per 67, with a maximum of 11. For example, plain 161 costs 2, plain 307 costs 3 and
        /// plain 1500 costs 10; unicode 71 costs 2 and unicode 135 costs 3. The length is the
        /// string's UTF-16 length, and an empty text costs 1.
        /// </summary>
        public static Int32 GetSMSDeducation(Int32 SMSLength, bool IsUnicode)
        {
            int Credit = 1;
            if (IsUnicode)
            {
                if (SMSLength > 670) { Credit = 11; } 
                else if (SMSLength > 603){ Credit = 10;}
                else if (SMSLength > 536){ Credit = 9;}
                else if (SMSLength > 469){ Credit = 8;}
                else if (SMSLength > 402){ Credit = 7;}
                else if (SMSLength > 335){ Credit = 6;}
                else if (SMSLength > 268){ Credit = 5; }
                else if (SMSLength > 201) { Credit = 4; }
                else if (SMSLength > 134) { Credit = 3; }
                else if (SMSLength > 70) { Credit = 2; }
                else if (SMSLength <= 70) { Credit = 1; }
            }
            else 
            {                
                if (SMSLength <= 160) { Credit = 1; }
                else if (SMSLength > 1377) { Credit = 10; }
                else if (SMSLength > 1224) { Credit = 9; }
                else if (SMSLength > 1071) { Credit = 8; }
                else if (SMSLength > 918) { Credit = 7; }
                else if (SMSLength > 765) { Credit = 6; }
                else if (SMSLength > 612) { Credit = 5; }
                else if (SMSLength > 459) { Credit = 4; }
                else if (SMSLength > 306) { Credit = 3; }
                else if (SMSLength > 160) { Credit = 2; }
            }

            return Credit;
        }

        /// <summary>
        /// Master users always get DefaultSenderId. Other clients get their first approved sender
        /// name that does not appear in DefaultSenderIds, or the default when they have none. An
        /// unknown ClientId throws through GetClient.
        /// </summary>
        public static String GetClientDefaultlSenderId(int ClientId)
        {
            String ReturnSenderId = DefaultSenderId;
            int? DesignationId = GetClient(ClientId).DesignationId;
            DataTable dtSenderList = new DataTable();
            if (DesignationId != (int)eDesignation.MasterUser)
            {
                DataTable dtSMSSenderName = DX.Select(new SMSSenderName { ClientId = ClientId, eApprovalStatus = (int)eApprovalStatus.Approved }, new SMSSenderName { SenderIdName = String.Empty });
                foreach (DataRow data in dtSMSSenderName.Rows)
                {
                    if (!DefaultSenderIds.Contains(data[CS.SenderIdName].ToString()))
                    {
                        ReturnSenderId = data[CS.SenderIdName].ToString();
                        break;
                    }
                }
            }
            return ReturnSenderId;
        }
        /// <summary>
        /// Returns the id for a provider and response name pair from the cache. On a miss it
        /// reloads the cache once; if the name is still unknown, it inserts a new non-refundable
        /// response and returns the new id. The name is matched exactly, after single quotes are
        /// doubled so they do not break the filter.
        /// </summary>
        public static int? GetDeliveryResponseId(int SMSProviderId, String DeliveryResponse)
        {
            // Checking Columns, not Rows, means an empty table that has already been loaded is not
            // loaded again here.
            if ((dtDeliveryResponse.Columns.Count == 0))
            {
                dtDeliveryResponse = DX.Select(new SMSDeliveryResponse(), new SMSDeliveryResponse {SMSProviderId=0, DeliveryResponseName="",SMSDeliveryResponseId=0 });
            }

            DataRow[] dr=dtDeliveryResponse.Select(CS.SMSProviderId+"="+SMSProviderId + " AND " +CS.DeliveryResponseName + "='" + DeliveryResponse.Replace("'", "''") + "'" );
            if (dr.Length > 0)
            {
                return Validation.zToInt(dr[0][CS.SMSDeliveryResponseId]).Value;
            }
            else
            {
                dtDeliveryResponse = DX.Select(new SMSDeliveryResponse(), new SMSDeliveryResponse { SMSProviderId = 0, DeliveryResponseName = "", SMSDeliveryResponseId = 0 });
                dr = dtDeliveryResponse.Select(CS.SMSProviderId + "=" + SMSProviderId + " AND " + CS.DeliveryResponseName + "='" + DeliveryResponse.Replace("'", "''") + "'");
                if (dr.Length > 0)
                    return Validation.zToInt(dr[0][CS.SMSDeliveryResponseId]).Value;
                // The new row is not added to the cached table, so the next lookup for it misses
                // and reloads the cache.
                return DX.Insert(new SMSDeliveryResponse { SMSProviderId=SMSProviderId, DeliveryResponseName = DeliveryResponse, IsRefundable = false });
            }
        }

        /// <summary>
        /// Fills the ref values from the first running subscription row for the client. RemSMS =
        /// MaxSMS − UsedSMS and TotalBal = MaxSMS: with MaxSMS 1000 and UsedSMS 250, RemSMS is 750
        /// and TotalBal is 1000. With no matching row, or on any error, the ref values keep what
        /// the caller passed in.
        /// </summary>
        public static void GetRemainingAndBalSMS(int ClientId, ref int TotalBal, ref int RemSMS, ref DateTime StartDate, ref DateTime EndDate, ref Int32? CurrentSMSSubscriptionId)
        {
            try
            {
                GetSMSSubscriptions();                
                    DataRow[] dataRowsSMSSub = dtAllSMSSubscriptions.Select("ClientId = " + ClientId);
                    if (dataRowsSMSSub.Length > 0)
                    {                        
                        int UsedSMS = Convert.ToInt32(dataRowsSMSSub[0]["UsedSMS"]);
                        RemSMS = Convert.ToInt32(dataRowsSMSSub[0]["MaxSMS"]) - UsedSMS;
                        TotalBal = Convert.ToInt32(dataRowsSMSSub[0]["MaxSMS"]);
                        StartDate = Convert.ToDateTime(dataRowsSMSSub[0]["StartDate"]);
                        EndDate = Convert.ToDateTime(dataRowsSMSSub[0]["EndDate"]);
                        CurrentSMSSubscriptionId = Convert.ToInt32(dataRowsSMSSub[0]["SMSSubscriptionId"]);                      
                    }
                
            }
            catch { }
        }
        /// <summary>
        /// Loads synchronously only when the snapshot is empty. Otherwise it returns the current
        /// snapshot and refreshes it on a new thread, so a deduction made a moment earlier may not
        /// show until a later call.
        /// </summary>
        public static DataTable GetSMSSubscriptions()
        {
            if (dtAllSMSSubscriptions.Columns.Count == 0 || dtAllSMSSubscriptions.Rows.Count==0)
                SetSMSSubscriptions();
            else
                new Thread(() => SetSMSSubscriptions()).Start();
            return dtAllSMSSubscriptions;

        }
        private static void SetSMSSubscriptions()
        {           
            // The stored query is given the current time and the running status, so the snapshot
            // holds only subscriptions in force at load time.
            dtAllSMSSubscriptions = DX.Select(new Query { TodayTime= IndianDateTime.Now, eStatus = (int)eSMSSubscriptionStatus.Running }, eSP.qry_SMSSubscription_Running);            
        }
        public static int GetSystemAdminUserId()
        {
            return BU.GetMasterClientId();
        }
      
        /// <summary>
        /// Sends one website SMS through SendSMSSchedule, using the system admin client when none
        /// is given and the client's own route. It returns true only when the result text contains
        /// "successful" in any case.
        /// </summary>
        public static bool SendSMS(Client objClient_AdminIfNul, String SMSText, String MobileNo, String SenderName, bool IsUnicode = false, DateTime? ScheduleTime = null, eSMSDisplayType SMSDisplayType = eSMSDisplayType.Normal, eSMSTreatment SMSTreatment = eSMSTreatment.Buffered)
        {
            String Response = string.Empty;
            if (objClient_AdminIfNul == null)
                objClient_AdminIfNul = GetClient(GetSystemAdminUserId());
            if(Validation.zIsNullOrEmpty(SenderName))
                SenderName = GetClientDefaultlSenderId(objClient_AdminIfNul.ClientId.Value);
            string ret = SendSMSSchedule(objClient_AdminIfNul, SMSText, MobileNo, SenderName, (eRouteType)objClient_AdminIfNul.eRouteType.Value, IsUnicode, ScheduleTime, eSMSSource.WebSite, SMSDisplayType, SMSTreatment);
            return ret.ToLower().Contains("successful");
        }

        /// <summary>
        /// Sends one SMS per contact row, filling the row's tags into the text through
        /// BU.ReplaceHasTag and reading the number from MobileColumn. Each result is ignored, so
        /// failed rows are skipped without notice.
        /// </summary>
        public static void SendSMS(DataTable dtContacts, String MobileColumn, String SMSText, int ClientId, eSMSTreatment SMSTreatment = eSMSTreatment.Buffered)
        {
            Client objClient = GetClient(ClientId);
            
            foreach (DataRow dr in dtContacts.Rows)
            {
                var SMSMessage = BU.ReplaceHasTag(dr, SMSText);
                SendSMS(objClient, SMSMessage, dr[MobileColumn].ToString(), string.Empty, false, null, eSMSDisplayType.Normal,SMSTreatment);
            }
        }

        /// <summary>
        /// Copies the shared fields so an auto row can be sent through SMS-log code. ScheduleTime,
        /// eSMSDisplayType, SMSTemplateId and EventId are not copied, so they stay null or default
        /// in the result.
        /// </summary>
        public static SMSLog ConvertSMSAutoLogToSMSLog(SMSAutoLog objSMSAutoLog)
        {
            return new SMSLog
            {
                SMSLogId=objSMSAutoLog.SMSAutoLogId,
                ClientId=objSMSAutoLog.ClientId,
                DeliveryResponseId=objSMSAutoLog.DeliveryResponseId,
                eRouteType=objSMSAutoLog.eRouteType,
                eSMSResponse=objSMSAutoLog.eSMSResponse,
                eSMSSource=objSMSAutoLog.eSMSSource,
                eSMSStatus=objSMSAutoLog.eSMSStatus,
                InsertDate= objSMSAutoLog.InsertDate,
                IsUnicode=objSMSAutoLog.IsUnicode,
                MessageId=objSMSAutoLog.MessageId,
                MobileNo=objSMSAutoLog.MobileNo,
                Response=objSMSAutoLog.Response,
                SenderName=objSMSAutoLog.SenderName,
                SMSDeduction = objSMSAutoLog.SMSDeduction,
                SMSProviderId = objSMSAutoLog.SMSProviderId,
                SMSText = objSMSAutoLog.SMSText,
                SMSSendTime = objSMSAutoLog.SMSSendTime
            };
        }
        
        /// <summary>
        /// True when any character code is above 255. "é" (233) gives false and "Ā" (256) gives
        /// true. A null input throws.
        /// </summary>
        public static bool ContainsUnicodeCharacter(string input)
        {
            return input.Any(c => c > 255);
        }
    }
}
