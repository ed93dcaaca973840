/*
 * Maps attribute-tagged model objects to SQL Server commands by reflection, and adds audit-logged
 * helpers for SMS subscription records. GetSQLQuery is the core: it reads the class's
 * ModelAttribute table name and each property's ModelPropertyAttribute flags, then builds an
 * INSERT, UPDATE, DELETE, SELECT or COUNT string together with its SqlParameter list. Insert,
 * Update, Delete, Select and SelectCount hand that pair to DBHelper, and SelectList turns returned
 * rows back into typed lists by matching columns to ParameterName. The stored-procedure and query
 * helpers instead bind properties by their own names. The SMS subscription methods read the stored
 * row before saving so they can log what changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Utility;
namespace ZALDENO
{
    #region DX Class
    /// <summary>
    /// This is helper class to generate Dynamic SQL queries, call SP and other DB related work
    /// </summary>
    public static class DX
    {
        /// <summary>
        /// DX Class enumerable to define type of Operation
        /// </summary>
        public enum eSQLOperation
        {
            /// <summary>
            /// Delete is 1, so the rest count up to Update = 5; the code here only compares
            /// members, so the numbers matter only where a caller stores or casts them.
            /// </summary>
            Delete = 0x1,
            Insert,
            Select,
            SelectCount,
            Update
        }
        /// <summary>
        /// Inserts the subscription, then queues a log row recording the balance assignment. The
        /// key from Insert serves as both the log's SMSSubscriptionId and this method's result.
        /// </summary>
        public static int InsertSMSSubscription(this ZALDENO.SMSSubscription objSMSSubscription, int? AssignSMS)
        {
            // The log needs this key, so the insert must finish before the log object is built.
            int SMSSubscriptionId = objSMSSubscription.Insert();
            // InsertAsync runs on a separate thread and discards its exceptions, so this method
            // returns before the log row exists and a failed log write is not reported.
            new SMSSubscriptionLog()
            {
                SMSSubscriptionId = SMSSubscriptionId,
                Remark = "Assign Balance",
                AssignSMS = AssignSMS,
                eOperation = (int)eCRUD.Insert,
                InsertClientId = objSMSSubscription.InsertClientId,
                LogDate = IndianDateTime.Now,
            }.InsertAsync();
            return SMSSubscriptionId;
        }
        /// <summary>
        /// Updates a subscription and writes one log row listing every change found. Changes can
        /// come from MaxSMS or EndDate, or from the passed payment detail differing from the stored
        /// one in rate, tax flag or amount. The payment detail is only compared here, never saved.
        /// Returns what Update returns, or 0 when no row has the given SMSSubscriptionId.
        /// </summary>
        public static int UpdateSMSSubscription(this ZALDENO.SMSSubscription obj, ZALDENO.SMSSubscriptionPaymentDetail SMSSubscriptionPaymentDetail, int? AssignSMS)
        {
            int i = 0;
            // A fresh model with only the key set acts as the filter, because GetSQLQuery leaves
            // null properties out of the WHERE clause. This read must come before obj.Update(), or
            // the "old" values would already be the new ones.
            List<ZALDENO.SMSSubscription> lstBOLSMSSubscription = (new ZALDENO.SMSSubscription { SMSSubscriptionId = obj.SMSSubscriptionId }).SelectList<ZALDENO.SMSSubscription>();

            // With no stored row nothing is updated or logged, and i stays 0.
            if (lstBOLSMSSubscription.Count > 0)
            {
                ZALDENO.SMSSubscription OldBOLSMSSubscription = lstBOLSMSSubscription[0];
                i = obj.Update();

                // IsLog and Remark collect changes across both records; a log row is written only
                // if at least one check below trips.
                bool IsLog = false;
                string Remark = string.Empty;
                // A null new value means "not being changed", so only set values that differ from
                // the stored ones count. Example: stored MaxSMS 100 and new 200 append "Change
                // MaxSMS, Old MaxSMS : 100, New MaxSMS : 200, ", and the trailing comma and space
                // stay in the final remark.
                if (obj.MaxSMS.HasValue && obj.MaxSMS != OldBOLSMSSubscription.MaxSMS)
                {
                    IsLog = true;
                    Remark += "Change MaxSMS, Old MaxSMS : " + OldBOLSMSSubscription.MaxSMS + ", New MaxSMS : " + obj.MaxSMS + ", ";
                }
                if (obj.EndDate.HasValue && obj.EndDate != OldBOLSMSSubscription.EndDate)
                {
                    IsLog = true;
                    Remark += "Change End Date, Old End Date : " + OldBOLSMSSubscription.EndDate + ", New End Date : " + obj.EndDate + ", ";
                }

                // Payment details are looked up by SMSSubscriptionId and only the first row
                // returned is compared; with none, only the subscription's own changes can be
                // logged.
                List<ZALDENO.SMSSubscriptionPaymentDetail> lstBOLSMSSubscriptionPaymentDetail = (new ZALDENO.SMSSubscriptionPaymentDetail { SMSSubscriptionId = obj.SMSSubscriptionId }).SelectList<ZALDENO.SMSSubscriptionPaymentDetail>();

                if (lstBOLSMSSubscriptionPaymentDetail.Count > 0)
                {
                    ZALDENO.SMSSubscriptionPaymentDetail OldBOLSMSSubscriptionPaymentDetail = lstBOLSMSSubscriptionPaymentDetail[0];

                    // A null field on the passed detail is skipped, so the caller can send only
                    // the fields it wants compared.
                    if (SMSSubscriptionPaymentDetail.SMSRate.HasValue && SMSSubscriptionPaymentDetail.SMSRate != OldBOLSMSSubscriptionPaymentDetail.SMSRate)
                    {
                        IsLog = true;
                        Remark += "Change SMSRate, Old SMSRate : " + OldBOLSMSSubscriptionPaymentDetail.SMSRate + ", New SMSRate : " + SMSSubscriptionPaymentDetail.SMSRate + ", ";
                    }
                    if (SMSSubscriptionPaymentDetail.IsTaxAdded.HasValue && SMSSubscriptionPaymentDetail.IsTaxAdded != OldBOLSMSSubscriptionPaymentDetail.IsTaxAdded)
                    {
                        IsLog = true;
                        Remark += "Change TaxAdded, Old TaxAdded : " + OldBOLSMSSubscriptionPaymentDetail.IsTaxAdded + ", New TaxAdded : " + SMSSubscriptionPaymentDetail.IsTaxAdded + ", ";
                    }
                    if (SMSSubscriptionPaymentDetail.SubscriptionAmount.HasValue && SMSSubscriptionPaymentDetail.SubscriptionAmount != OldBOLSMSSubscriptionPaymentDetail.SubscriptionAmount)
                    {
                        IsLog = true;
                        Remark += "Change SubscriptionAmount, Old SubscriptionAmount : " + OldBOLSMSSubscriptionPaymentDetail.SubscriptionAmount + ", New SubscriptionAmount : " + SMSSubscriptionPaymentDetail.SubscriptionAmount + ", ";
                    }
                }

                if (IsLog)
                {
                    // Logged with eCRUD.Update and the AssignSMS passed in, on a background thread
                    // like the insert log.
                    new SMSSubscriptionLog
                    {
                        SMSSubscriptionId = obj.SMSSubscriptionId,
                        Remark = Remark,
                        AssignSMS = AssignSMS,
                        eOperation = (int)eCRUD.Update,
                        InsertClientId = obj.InsertClientId,
                        LogDate = IndianDateTime.Now,
                    }.InsertAsync();
                }
            }
            return i;
        }
        /// <summary>
        /// Inserts a payment detail, then writes a log row holding a copy of the values just
        /// inserted, tagged as an insert. Insert is called directly, not on a thread, so a failing
        /// log write reaches the caller after the detail row already exists.
        /// </summary>
        public static int InsertSMSSubscriptionPaymentDetail(this ZALDENO.SMSSubscriptionPaymentDetail obj, int InsertClientId)
        {
            // The new key links the log row to its detail row.
            int SMSSubscriptionPaymentDetailId = obj.Insert();
            new ZALDENO.SMSSubscriptionPaymentDetailLog()
            {
                SMSSubscriptionId = obj.SMSSubscriptionId,
                SMSSubscriptionPaymentDetailId = SMSSubscriptionPaymentDetailId,
                SMSRate = obj.SMSRate,
                DiscountAmount = obj.DiscountAmount,
                IsPaymentReceive = obj.IsPaymentReceive,
                IsShowTaxNo = obj.IsShowTaxNo,
                IsTaxAdded = obj.IsTaxAdded,
                Remarks = obj.Remarks,
                SubscriptionAmount = obj.SubscriptionAmount,
                SubscriptionDate = obj.SubscriptionDate,
                TaxAmount = obj.TaxAmount,
                TaxRate = obj.TaxRate,
                TotalAmount = obj.TotalAmount,
                eOperration = ((int)eCRUD.Insert),
                InsertClientId = InsertClientId,
            }.Insert();

            return SMSSubscriptionPaymentDetailId;
        }
        
        /// <summary>
        /// Updates a payment detail. If any supplied field differs from the stored row, it logs the
        /// row as it was before the update, so this log keeps previous values while the insert log
        /// keeps new ones. Returns the Update result, or 0 when no row matches
        /// SMSSubscriptionPaymentDetailId.
        /// </summary>
        public static int UpdateSMSSubscriptionPaymentDetail(this ZALDENO.SMSSubscriptionPaymentDetail obj, int InsertClientId)
        {
            int i = 0;
            // Read before obj.Update() so the old object holds the values being replaced.
            List<ZALDENO.SMSSubscriptionPaymentDetail> lstBOLSMSSubscriptionPaymentDetail = (new ZALDENO.SMSSubscriptionPaymentDetail { SMSSubscriptionPaymentDetailId = obj.SMSSubscriptionPaymentDetailId }).SelectList<ZALDENO.SMSSubscriptionPaymentDetail>();

            if (lstBOLSMSSubscriptionPaymentDetail.Count > 0)
            {
                ZALDENO.SMSSubscriptionPaymentDetail OldBOLSMSSubscriptionPaymentDetail = lstBOLSMSSubscriptionPaymentDetail[0];
                i = obj.Update();

                // A field counts only when the caller set it: nullable fields must have a value
                // and Remarks must be non-empty. Example: stored TaxRate 18 with a new TaxRate of
                // 18 logs nothing, while a changed DiscountAmount alone is enough to log.
                if ((obj.SMSSubscriptionId.HasValue && obj.SMSSubscriptionId != OldBOLSMSSubscriptionPaymentDetail.SMSSubscriptionId) || (obj.SubscriptionAmount.HasValue && obj.SubscriptionAmount != OldBOLSMSSubscriptionPaymentDetail.SubscriptionAmount) ||
                    (obj.SMSRate.HasValue && obj.SMSRate != OldBOLSMSSubscriptionPaymentDetail.SMSRate) || (obj.SubscriptionDate.HasValue && obj.SubscriptionDate != OldBOLSMSSubscriptionPaymentDetail.SubscriptionDate) ||
                    (obj.IsTaxAdded.HasValue && obj.IsTaxAdded != OldBOLSMSSubscriptionPaymentDetail.IsTaxAdded) || (obj.IsShowTaxNo.HasValue && obj.IsShowTaxNo != OldBOLSMSSubscriptionPaymentDetail.IsShowTaxNo) ||
                    (obj.IsPaymentReceive.HasValue && obj.IsPaymentReceive != OldBOLSMSSubscriptionPaymentDetail.IsPaymentReceive) || (obj.TaxRate.HasValue && obj.TaxRate != OldBOLSMSSubscriptionPaymentDetail.TaxRate) ||
                    (obj.TaxAmount.HasValue && obj.TaxAmount != OldBOLSMSSubscriptionPaymentDetail.TaxAmount) || (obj.TotalAmount.HasValue && obj.TotalAmount != OldBOLSMSSubscriptionPaymentDetail.TotalAmount) ||
                    (!string.IsNullOrEmpty(obj.Remarks) && obj.Remarks != OldBOLSMSSubscriptionPaymentDetail.Remarks) ||
                    (obj.DiscountAmount.HasValue && obj.DiscountAmount != OldBOLSMSSubscriptionPaymentDetail.DiscountAmount))
                {
                    // Every field is copied from the stored row, not from obj; only InsertClientId
                    // comes from the caller.
                    new ZALDENO.SMSSubscriptionPaymentDetailLog()
                    {
                        SMSSubscriptionId = OldBOLSMSSubscriptionPaymentDetail.SMSSubscriptionId,
                        SMSSubscriptionPaymentDetailId = OldBOLSMSSubscriptionPaymentDetail.SMSSubscriptionPaymentDetailId,
                        SMSRate = OldBOLSMSSubscriptionPaymentDetail.SMSRate,
                        DiscountAmount = OldBOLSMSSubscriptionPaymentDetail.DiscountAmount,
                        IsPaymentReceive = OldBOLSMSSubscriptionPaymentDetail.IsPaymentReceive,
                        IsShowTaxNo = OldBOLSMSSubscriptionPaymentDetail.IsShowTaxNo,
                        IsTaxAdded = OldBOLSMSSubscriptionPaymentDetail.IsTaxAdded,
                        Remarks = OldBOLSMSSubscriptionPaymentDetail.Remarks,
                        SubscriptionAmount = OldBOLSMSSubscriptionPaymentDetail.SubscriptionAmount,
                        SubscriptionDate = OldBOLSMSSubscriptionPaymentDetail.SubscriptionDate,
                        TaxAmount = OldBOLSMSSubscriptionPaymentDetail.TaxAmount,
                        TaxRate = OldBOLSMSSubscriptionPaymentDetail.TaxRate,
                        TotalAmount = OldBOLSMSSubscriptionPaymentDetail.TotalAmount,
                        eOperration = ((int)eCRUD.Update),
                        InsertClientId = InsertClientId,
                    }.Insert();
                }
            }
            return i;
        }
        /// <summary>
        /// Copies an automatic-send log record field by field into an SMSLog, with no database
        /// access. SMSAutoLogId becomes SMSLogId, so the result carries the auto-log's key rather
        /// than a key from the SMSLog table.
        /// </summary>
        public static ZALDENO.SMSLog ConvertSMSAutoLogToSMSLog(this ZALDENO.SMSAutoLog objSMSAutoLog)
        {
            return new ZALDENO.SMSLog
            {
                SMSLogId = objSMSAutoLog.SMSAutoLogId,
                ClientId = objSMSAutoLog.ClientId,
                DeliveryResponseId = objSMSAutoLog.DeliveryResponseId,
                eRouteType = objSMSAutoLog.eRouteType,
                eSMSResponse = objSMSAutoLog.eSMSResponse,
                eSMSSource = objSMSAutoLog.eSMSSource,
                eSMSStatus = objSMSAutoLog.eSMSStatus,
                InsertDate = objSMSAutoLog.InsertDate,
                IsUnicode = objSMSAutoLog.IsUnicode,
                MessageId = objSMSAutoLog.MessageId,
                MobileNo = objSMSAutoLog.MobileNo,
                Response = objSMSAutoLog.Response,
                SenderName = objSMSAutoLog.SenderName,
                SMSDeduction = objSMSAutoLog.SMSDeduction,
                SMSProviderId = objSMSAutoLog.SMSProviderId,
                SMSText = objSMSAutoLog.SMSText,
                SMSSendTime = objSMSAutoLog.SMSSendTime,
                eSMSDisplayType = objSMSAutoLog.eSMSDisplayType
            };
        }
        #region "Insert"
        /// <summary>
        /// Insert Object in Database in new thread mode
        /// </summary>
        /// <param name="objModel">Object to insert in database</param>
        public static void InsertAsync(this object objModel)
        {
            (new System.Threading.Thread(new System.Threading.ThreadStart(() => { try { objModel.Insert(); } catch { } }))).Start();
        }
        /// <summary>
        /// Save Object in Database Method with auto Insert Query generation, also have multiple insert facilities, also have fetch inserted record number
        /// </summary>
        /// <param name="objModel">Object to insert in database</param>
        /// <returns>Number of Rows Affected</returns>
        public static int Insert(this object objModel)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();

            // GetSQLQuery ends every INSERT by assigning @@IDENTITY to @IDENTITY; the branches
            // below either cut that assignment or declare the output parameter it writes to.
            string query = GetSQLQuery(objModel, null, DX.eSQLOperation.Insert, ref lstParam);

            // A collection becomes one multi-row INSERT, so the identity assignment is removed
            // from the text and no output parameter is added.
            if (objModel is System.Collections.IEnumerable)
            {
                query = query.Replace(" SET @IDENTITY = @@IDENTITY", "");
            }
            else
            {
                object[] customAttributes = objModel.GetType().GetCustomAttributes(true);
                ModelAttribute modelAttribute = null;
                foreach (object attr in customAttributes)
                {
                    if (attr.GetType() == typeof(ModelAttribute))
                    {
                        modelAttribute = attr as ModelAttribute;
                        break;
                    }
                }

                if (modelAttribute.HasAutoID)
                {
                    // An Int output parameter starting at 0 gives the batch's @IDENTITY assignment
                    // somewhere to write; reading it back is left to DBHelper.
                    SqlParameter parm = new SqlParameter("@IDENTITY", System.Data.SqlDbType.Int);
                    parm.Direction = System.Data.ParameterDirection.Output;
                    parm.Value = 0;
                    lstParam.Add(parm);
                }
            }

            // An empty query comes from an empty collection, so nothing runs and 0 is returned.
            // Otherwise the DBHelper result is passed through unchanged, and the SMS methods above
            // use it as the new row's key.
            if (!string.IsNullOrEmpty(query))
                return DBHelper.ExecuteSqlNonQuery(query, false, lstParam);
            else
                return 0;
        }
        #endregion

        #region "Delete"
        /// <summary>
        /// Delete Model Object to database new thread mode
        /// </summary>
        /// <param name="objModel">Object to delete from database</param>
        public static void DeleteAsync(this object objModel)
        {
            (new System.Threading.Thread(new System.Threading.ThreadStart(() => { try { objModel.Delete(); } catch { } }))).Start();
        }
        /// <summary>
        /// Delete Model Object to database, It would delete rows with dynamic SQL query on the behalf of Attributes defined in Object
        /// </summary>
        /// <param name="objModel">Object to delete from database</param>
        public static int Delete(this object objModel)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();
            // Only properties marked IsDeleteParameter that hold a value become WHERE conditions,
            // joined by AND.
            string query = GetSQLQuery(objModel, null, DX.eSQLOperation.Delete, ref lstParam);

            // GetSQLQuery emits a DELETE only when at least one condition exists, so a model whose
            // delete keys are all null runs nothing and returns 0 instead of deleting every row.
            if (!string.IsNullOrEmpty(query))
                return DBHelper.ExecuteSqlNonQuery(query, false, lstParam);
            else
                return 0;
        }
        #endregion

        #region "Update"
        /// <summary>
        /// Update Model Object in database and return number of rows affected in new thread mode
        /// </summary>
        /// <param name="objModel">Object to Update in database</param>
        public static void UpdateAsync(this object objModel)
        {
            (new System.Threading.Thread(new System.Threading.ThreadStart(() => { try { objModel.Update(); } catch { } }))).Start();
        }
        /// <summary>
        /// Update Model Object in database and return number of rows affected, It would update values in database on the behalf of Attributes defined in Object
        /// </summary>
        /// <param name="objModel">Object to Update in database</param>
        public static int Update(this object objModel)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();
            // Non-null IsUpdateParameter properties go to SET, and the one marked IsIdentity goes
            // to WHERE. Example: a model with identity Id = 5 and Name = "A" on table T gives
            // "UPDATE T SET Name=@Name1 WHERE Id= @Id1".
            string query = GetSQLQuery(objModel, null, DX.eSQLOperation.Update, ref lstParam);

            // When no non-identity property has a value, no statement is built and 0 is returned
            // without touching the database.
            if (!string.IsNullOrEmpty(query))
                return DBHelper.ExecuteSqlNonQuery(query, false, lstParam);
            else
                return 0;
        }
        #endregion

        #region "Select"
        public static DataTable Select(this object objModel)
        {
            // Passing null selects every mapped column of the model, filtered by its non-null
            // IsSelectParameter properties.
            return Select(objModel, null);
        }
        /// <summary>
        /// All object Select overloads on the behalf of Attributes defined in Object
        /// </summary>
        /// <param name="objModel">Model to select from database</param>
        /// <param name="objSelect">Model contain name of columns to fetch from database</param>
        /// <returns>Datatable contain record fetch from database</returns>
        public static DataTable Select(this object objModel, object objSelect)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();
            // With objSelect given, only its non-null mapped properties name the columns;
            // otherwise every mapped property of the model is listed.
            string query = GetSQLQuery(objModel, objSelect, DX.eSQLOperation.Select, ref lstParam);

            return DBHelper.ExecuteSqlDataTable(query, false, lstParam);
        }

        #region SelectList
        /// <summary>
        /// Convert datatable select from database to List Object
        /// </summary>
        /// <param name="objModel">Object model to select from database</param>
        /// <returns>List of type Model</returns>
        public static object SelectList(this object objModel, object objSelect)
        {
            // The result is a List<> of the model's runtime type, built by reflection so the
            // object overloads can return it untyped.
            System.Type ot = typeof(List<>).MakeGenericType(new Type[] { objModel.GetType() });
            object SelectList = System.Activator.CreateInstance(ot);

            System.Type ol = typeof(List<>).MakeGenericType(new Type[] { objModel.GetType() });

            // One new instance of the model type is made per row, which needs a public
            // parameterless constructor for Activator.CreateInstance.
            foreach (DataRow dr in objModel.Select(objSelect).Rows)
            {
                object SelectObject = System.Activator.CreateInstance(objModel.GetType());
                System.Type myType = SelectObject.GetType();
                // Each public property is checked for ModelPropertyAttribute, whose ParameterName,
                // not the property name, is the column key.
                foreach (System.Reflection.PropertyInfo prop in myType.GetProperties())
                {
                    string property = prop.Name;

                    object[] customAttributes = prop.GetCustomAttributes(true);
                    string PropName = null;
                    bool IsModelProp = false;
                    foreach (object attr in customAttributes)
                    {
                        if (attr.GetType() == typeof(ModelPropertyAttribute))
                        {
                            IsModelProp = true;
                            PropName = (attr as ModelPropertyAttribute).ParameterName;
                            break;
                        }
                    }

                    // A property is mapped only when a result column has its ParameterName.
                    if (IsModelProp && dr.Table.Columns.Contains(PropName))
                    {
                        // A value that cannot be assigned to the property is skipped, leaving that
                        // property at its default while the rest of the row still maps.
                        try
                        {
                            // DBNull becomes null, and a double column is parsed into a float,
                            // which only a float or float? property accepts. A decimal stays
                            // decimal, a Guid is stored as its string form, and any other value is
                            // assigned as read.
                            if (dr[PropName] == DBNull.Value)
                                prop.SetValue(SelectObject, null, null);
                            else if (dr[PropName].GetType() == typeof(double))
                                prop.SetValue(SelectObject, float.Parse(dr[PropName].ToString()), null);
                            else if (dr[PropName].GetType() == typeof(decimal))
                                prop.SetValue(SelectObject, Convert.ToDecimal(dr[PropName]), null);
                            else if (dr[PropName].GetType() == typeof(Guid))
                                prop.SetValue(SelectObject, dr[PropName].ToString(), null);
                            else
                                prop.SetValue(SelectObject, dr[PropName], null);
                        }
                        catch { }
                    }
                }
                ((System.Collections.IList)SelectList).Add(SelectObject);
            }
            // One list entry per row, in the DataTable's row order; an empty result gives an empty
            // list.
            return SelectList;
        }
        /// <summary>
        /// Convert datatable select from database to List Object
        /// </summary>
        /// <typeparam name="T">Type of List</typeparam>
        /// <param name="objModel">Object model to select from database</param>
        /// <returns>List of type Model</returns>
        public static List<T> SelectList<T>(this object objModel)
        {
            // false is passed as the column model. GetColumnToSelect then looks at a bool, finds
            // no mapped properties and falls back to "*". The cast to List<T> throws unless T is
            // exactly the model's runtime type.
            return (List<T>)objModel.SelectList(false);
        }
        /// <summary>
        /// The cast to object sends the call to the object overload above; without it, the call
        /// would resolve back to this T overload and recurse.
        /// </summary>
        public static List<T> SelectList<T>(this T objModel) => ((object)objModel).SelectList<T>();
        /// <summary>
        /// Convert datatable select from database to List Object
        /// </summary>
        /// <param name="objModel">Object model to select from database</param>
        /// <returns>List of type Model</returns>
        public static object SelectList(this object objModel)
        {
            // null means every mapped column of the model is selected.
            return objModel.SelectList(null);
        }
        /// <summary>
        /// Convert datatable inputted in parameter to List Object
        /// </summary>
        /// <typeparam name="T">Type of List</typeparam>
        /// <param name="objModel">Object model to select from database</param>
        /// <returns>List of type Model</returns>
        public static List<T> SelectList<T>(this object objModel, DataRow[] drInput)
        {
            // Maps rows the caller already has, with no query. The mapping matches the database
            // overload, except that assignment errors are not caught and "&quot;" in strings is
            // turned back into a double quote.
            System.Type ol = typeof(List<>).MakeGenericType(new Type[] { objModel.GetType() });
            object SelectList = System.Activator.CreateInstance(ol);

            // An empty array returns an empty list.
            foreach (DataRow dr in drInput)
            {
                object SelectObject = System.Activator.CreateInstance(objModel.GetType());
                System.Type myType = SelectObject.GetType();
                foreach (System.Reflection.PropertyInfo prop in myType.GetProperties())
                {
                    string property = prop.Name;

                    object[] customAttributes = prop.GetCustomAttributes(true);
                    string PropName = null;
                    bool IsModelProp = false;
                    foreach (object attr in customAttributes)
                    {
                        if (attr.GetType() == typeof(ModelPropertyAttribute))
                        {
                            IsModelProp = true;
                            PropName = (attr as ModelPropertyAttribute).ParameterName;
                            break;
                        }
                    }

                    if (IsModelProp)
                    {
                        if (dr.Table.Columns.Contains(PropName))
                        {
                            // A value that SetValue cannot assign throws here and stops the whole
                            // conversion, unlike the database overload.
                            if (dr[PropName] == DBNull.Value)
                                prop.SetValue(SelectObject, null, null);
                            else if (dr[PropName].GetType() == typeof(double))
                                prop.SetValue(SelectObject, float.Parse(dr[PropName].ToString()), null);
                            else if (dr[PropName].GetType() == typeof(decimal))
                                prop.SetValue(SelectObject, Convert.ToDecimal(dr[PropName]), null);
                            else if (dr[PropName].GetType() == typeof(Guid))
                                prop.SetValue(SelectObject, dr[PropName].ToString(), null);
                            else if (dr[PropName] != null && dr[PropName].GetType() == typeof(String))
                                prop.SetValue(SelectObject, dr[PropName].ToString().Replace("&quot;", "\""), null);
                            else
                                prop.SetValue(SelectObject, dr[PropName], null);
                        }
                    }
                }
                ((System.Collections.IList)SelectList).Add(SelectObject);
            }
            // The cast throws InvalidCastException unless T is the model's runtime type.
            return (List<T>)SelectList;
        }
        #endregion
        /// <summary>
        /// All object Select overloads on the behalf of Attributes defined in Object
        /// </summary>
        /// <param name="objModel">Model to select from database</param>
        /// <returns>datatable contain only one value of count of records found for the give query</returns>
        public static int SelectCount(this object objModel)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();
            // Uses the same select-parameter WHERE as Select, with COUNT(*) in place of the column
            // list.
            string query = GetSQLQuery(objModel, null, DX.eSQLOperation.SelectCount, ref lstParam);

            DataTable dt = DBHelper.ExecuteSqlDataTable(query, false, lstParam);
            // COUNT(*) returns a single row, so the first cell of the first row holds the count.
            return Convert.ToInt32(dt.Rows[0][0]);
        }
        #endregion

        #region "Query"
        /// <summary>
        /// Get Dynamic SQL query all object SQL operation types on the behalf of Attributes defined in Object
        /// </summary>
        /// <param name="Model">Instance of Object defines table name, operations and column name if different in database with incase of IEnumerable object</param>
        /// <param name="objSelect">Object fill with name of column that required to be fetch from object</param>
        /// <param name="SQLOperation">Type of column</param>
        /// <param name="SQLParas">List of SQL parameters passed by reference</param>
        /// <returns>SQL Query string</returns>
        public static string GetSQLQuery(object Model, object objSelect, DX.eSQLOperation SQLOperation, ref List<SqlParameter> SQLParas)
        {
            List<object> lstModel = new List<object>();

            // A collection is flattened so one batch can cover several models; only the first
            // item's ModelAttribute supplies the table name for all of them.
            if (Model is System.Collections.IEnumerable)
            {
                foreach (object obj in (Model as System.Collections.IEnumerable))
                    lstModel.Add(obj);
            }
            else
                lstModel.Add(Model);

            // An empty collection yields an empty string, which makes Insert, Update and Delete
            // return 0 without running anything.
            if (lstModel.Count == 0) return string.Empty;

            object GetModel = lstModel[0];
            string Where = string.Empty;
            string Set = string.Empty;
            string ColumnList = string.Empty;
            string ValueList = string.Empty;
            string Query = string.Empty;
            // strKey numbers the models from 1 and is appended to every parameter name, keeping
            // names unique within a batch: Name1 for the first model, Name2 for the second.
            int strKey = 0;

            object[] customAttributes = GetModel.GetType().GetCustomAttributes(true);
            ModelAttribute modelAttribute = null;
            foreach (object attr in customAttributes)
            {
                if (attr.GetType() == typeof(ModelAttribute))
                {
                    modelAttribute = attr as ModelAttribute;
                    break;
                }
            }

            foreach (object Me in lstModel)
            {
                strKey++;
                ValueList += "(";
                int intWhere = 0;
                foreach (System.Reflection.PropertyInfo prop in Me.GetType().GetProperties())
                {
                    object propValue = prop.GetValue(Me, new object[0]);

                    // For every operation but Insert, a null property is left out, so null means
                    // "no filter" or "no change"; an insert still sends it, as DBNull.
                    if (SQLOperation != eSQLOperation.Insert && propValue == null)
                        continue;

                    object[] ModelProAttr = prop.GetCustomAttributes(true);
                    ModelPropertyAttribute ModelProp = null;
                    foreach (object attr in ModelProAttr)
                    {
                        if (attr.GetType() == typeof(ModelPropertyAttribute))
                        {
                            ModelProp = attr as ModelPropertyAttribute;
                            break;
                        }
                    }

                    // Properties without ModelPropertyAttribute never take part in the SQL.
                    if (ModelProp == null)
                        continue;

                    // The checks form one else-if chain, so a property contributes at most once,
                    // and only for the current operation.
                    if ((SQLOperation == DX.eSQLOperation.Select || SQLOperation == DX.eSQLOperation.SelectCount) && ModelProp.IsSelectParameter)
                    {
                        // intWhere restarts per model, so each model's first condition gets "
                        // WHERE " and later ones " AND ".
                        Where += (intWhere > 0) ? " AND " : " WHERE ";
                        Where += GetNextElement(ModelProp.ParameterName, ModelProp.ParameterName + strKey.ToString(), propValue, ref SQLParas);
                        intWhere++;
                    }
                    else if (SQLOperation == DX.eSQLOperation.Delete && ModelProp.IsDeleteParameter)
                    {
                        Where += (intWhere > 0) ? " AND " : " WHERE ";
                        Where += GetNextElement(ModelProp.ParameterName, ModelProp.ParameterName + strKey.ToString(), propValue, ref SQLParas);
                        intWhere++;
                    }
                    else if (SQLOperation == DX.eSQLOperation.Update && ModelProp.IsUpdateParameter)
                    {
                        if (ModelProp.IsIdentity)
                        {
                            // The identity condition is written without a keyword or
                            // GetNextElement's sentinel mapping; " WHERE " is added when the
                            // UPDATE is assembled below.
                            Where += ModelProp.ParameterName + "= @" + ModelProp.ParameterName + strKey.ToString();
                            SQLParas.Add(new SqlParameter("@" + ModelProp.ParameterName + strKey.ToString(), propValue));
                        }
                        else
                            Set += GetNextElement(ModelProp.ParameterName, ModelProp.ParameterName + strKey.ToString(), propValue, ref SQLParas) + ",";
                    }
                    else if (SQLOperation == DX.eSQLOperation.Insert && ModelProp.IsInsertParameter)
                    {
                        // Column names come from the first model only, and later models add only
                        // value groups, so all items must map the same insert properties in the
                        // same order.
                        if (strKey == 1)
                            ColumnList += ModelProp.ParameterName + ", ";

                        ValueList += "@" + ModelProp.ParameterName + strKey.ToString() + ",";
                        // Only the parameter is needed here; the returned "col=@name" text is
                        // discarded because INSERT lists columns and values separately.
                        GetNextElement(ModelProp.ParameterName, ModelProp.ParameterName + strKey.ToString(), propValue, ref SQLParas);
                    }
                }

                if (SQLOperation == DX.eSQLOperation.Insert)
                {
                    // Closes the model's value group: "(@Name1,@Age1," becomes "(@Name1,@Age1),".
                    if (ValueList.Trim().EndsWith(","))
                        ValueList = ValueList.Trim().Substring(0, ValueList.LastIndexOf(",")) + "),";
                }
                else if ((SQLOperation == eSQLOperation.Update && !string.IsNullOrEmpty(Set)) || (SQLOperation == eSQLOperation.Delete && !string.IsNullOrEmpty(Where)))
                {
                    // Each model with something to update or delete gets its own statement, ending
                    // in a newline, so one batch can hold several.
                    if (Set.Trim().EndsWith(","))
                        Set = Set.Trim().Substring(0, Set.LastIndexOf(","));

                    if (SQLOperation == eSQLOperation.Update)
                        Query += "UPDATE " + modelAttribute.TableName + " SET " + Set + " WHERE " + Where + " \n";
                    else
                        Query += "DELETE FROM " + modelAttribute.TableName + Where + " \n";
                    // Both buffers are cleared so the next model starts with an empty SET and
                    // WHERE.
                    Set = Where = string.Empty;
                }
            }

            if (Set.Trim().EndsWith(","))
                Set = Set.Trim().Substring(0, Set.LastIndexOf(","));

            // Select and SelectCount use the Where text built across all models, once, after the
            // loop.
            if (SQLOperation == eSQLOperation.Select)
                Set = "SELECT " + GetColumnToSelect(objSelect == null ? GetModel : objSelect, objSelect != null) + " FROM " + modelAttribute.TableName + Where;
            else if (SQLOperation == eSQLOperation.SelectCount)
                Set = "SELECT COUNT(*) FROM " + modelAttribute.TableName + Where;
            else if (SQLOperation == DX.eSQLOperation.Update || SQLOperation == DX.eSQLOperation.Delete)
                Set = Query;
            else if (SQLOperation == eSQLOperation.Insert)
            {
                // Trailing commas are cut from the column list and from the last value group.
                if (ColumnList.Trim().EndsWith(","))
                    ColumnList = ColumnList.Trim().Substring(0, ColumnList.LastIndexOf(","));

                if (ValueList.Trim().EndsWith(","))
                    ValueList = ValueList.Trim().Substring(0, ValueList.LastIndexOf(","));

                // Example with two models mapping only Name: "INSERT INTO T(Name) VALUES
                // (@Name1),(@Name2) SET @IDENTITY = @@IDENTITY".
                Set = "INSERT INTO " + modelAttribute.TableName;
                Set += "(" + ColumnList + ") VALUES ";
                Set += ValueList + " SET @IDENTITY = @@IDENTITY";
            }
            return Set;
        }

        /// <summary>
        /// Get Value list for select query
        /// </summary>
        /// <param name="ParameterName">Table's filed name</param>
        /// <param name="ParameterNameValue">Table's field name for SQLParameter collection</param>
        /// <param name="proValue">Value of a field</param>
        /// <param name="param">List of SQL Parameters</param>
        /// <returns>Next element to be appended</returns>
        private static string GetNextElement(string ParameterName, string ParameterNameValue, object proValue, ref List<SqlParameter> param)
        {
            string str = "";
            // The column name appears bare in the text, while the parameter name carries the model
            // number.
            str += ParameterName + "=@" + ParameterNameValue;

            object objValue = proValue;

            // Besides null, the NullValue sentinels for DateTime, TimeSpan, string, int and
            // decimal are treated as empty and sent as DBNull.
            if (proValue == null ||
                (proValue.GetType() == typeof(System.DateTime) && Convert.ToDateTime(proValue) == NullValue.datetimeNull) ||
                (proValue.GetType() == typeof(System.TimeSpan) && (System.TimeSpan)proValue == NullValue.timeNull) ||
                (proValue.GetType() == typeof(string) && proValue.ToString() == NullValue.stringNull) ||
                (proValue.GetType() == typeof(int) && Convert.ToInt32(proValue) == NullValue.intNull) ||
                (proValue.GetType() == typeof(decimal) && Convert.ToDecimal(proValue) == (decimal)NullValue.decimalNull))
            {
                objValue = DBNull.Value;
            }

            param.Add(new SqlParameter("@" + ParameterNameValue, objValue));
            return str;
        }

        /// <summary>
        /// Get name of columns for the object to fetch in Select Query
        /// </summary>
        /// <param name="objSelect">Model object with column name</param>
        /// <param name="IsobjSelectPassed">Boolean to indicate pass objSelect, can only be called in Select Query</param>
        /// <returns>Name of columns separated by comma</returns>
        private static string GetColumnToSelect(object objSelect, bool IsobjSelectPassed)
        {
            string ColumnList = string.Empty;

            // With an explicit column model, only properties holding a value are listed, so
            // setting any non-null value on a property requests that column.
            foreach (System.Reflection.PropertyInfo prop in objSelect.GetType().GetProperties())
            {
                object propValue = prop.GetValue(objSelect, new object[0]);

                if (propValue == null & IsobjSelectPassed)
                    continue;

                object[] ModelProAttr = prop.GetCustomAttributes(true);
                ModelPropertyAttribute ModelProp = null;
                foreach (object attr in ModelProAttr)
                {
                    if (attr.GetType() == typeof(ModelPropertyAttribute))
                    {
                        ModelProp = attr as ModelPropertyAttribute;
                        break;
                    }
                }

                if (ModelProp == null)
                    continue;

                ColumnList += ModelProp.ParameterName + ",";
            }

            if (ColumnList.EndsWith(","))
                ColumnList = ColumnList.Substring(0, ColumnList.LastIndexOf(","));

            // When no mapped property is found, "*" is used instead of an empty SELECT list.
            if (string.IsNullOrEmpty(ColumnList))
                ColumnList = "*";

            return ColumnList;
        }
        #endregion

        #region "DX SP Methods"
        public static DataTable Select(this object objModel, eSP SP)
        {
            // Enum members whose names start with "QRY", in any case, take their text from Queries
            // and run through ExeQuery. All others run as the stored procedure named after the
            // member.
            if (SP.ToString().ToUpper().StartsWith("QRY"))
                return objModel.ExeQuery(new Queries().GetQuery(SP));
            else
                return objModel.ExeSP(SP);
        }
        /// <summary>
        /// Execute Process with Model as Parameter for Stored Procedure
        /// </summary>
        /// <param name="SP">eSP Name</param>
        /// <returns>Datatable has select/non Select operation Process</returns>
        public static DataTable ExeSP(this object objModel, eSP SP)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();
            // Every public property whose value is non-null and not an empty string becomes a
            // parameter named "@" plus the property name, not ParameterName.
            foreach (System.Reflection.PropertyInfo prop in objModel.GetType().GetProperties())
            {
                object propValue = prop.GetValue(objModel, new object[0]);

                if (propValue == null || string.IsNullOrEmpty(propValue.ToString()))
                    continue;

                lstParam.Add(new SqlParameter("@" + prop.Name, propValue));
            }
            // The member name is the command text; true is passed here, while the plain-SQL paths
            // in this class pass false.
            return DBHelper.ExecuteSqlDataTable(SP.ToString(), true, lstParam);
        }

        /// <summary>
        /// Execute Process with Model as Parameter for Query
        /// </summary>
        /// <param name="SP">eSP Name</param>
        /// <returns>Datatable has select operation Process</returns>
        public static DataTable ExeQuery(this object objModel, eSP SP)
        {
            // Looks up the text for the enum member and runs it with parameters taken from the
            // model.
            return objModel.ExeQuery(new Queries().GetQuery(SP));
        }

        /// <summary>
        /// Execute Process with Model as Parameter for Query
        /// </summary>
        /// <param name="SQLQuery">SQL Query</param>
        /// <returns>Datatable has select operation Process</returns>
        public static DataTable ExeQuery(this object objModel, string SQLQuery)
        {
            // Only names that appear after "@" in the query text are bound, so model properties
            // the query never mentions are not sent.
            return DBHelper.ExecuteSqlDataTable(SQLQuery.ToString(), false, GetSQLPara(objModel, SQLQuery));
        }

        /// <summary>
        /// Execute Process with Model as Parameter for Stored Procedure
        /// </summary>
        /// <param name="SP">eSP Name</param>
        /// <returns>Datatable has select/non Select operation Process</returns>
        public static DataTable ExeNonSP(this object objModel, eSP SP)
        {
            object[] customAttributes = objModel.GetType().GetCustomAttributes(true);
            ModelAttribute modelAttribute = null;
            foreach (object attr in customAttributes)
            {
                if (attr.GetType() == typeof(ModelAttribute))
                {
                    modelAttribute = attr as ModelAttribute;
                    break;
                }
            }

            List<SqlParameter> lstParam = new List<SqlParameter>();

            // Parameters are built exactly as in ExeSP, with the same skip rule for null or empty
            // values.
            foreach (System.Reflection.PropertyInfo prop in objModel.GetType().GetProperties())
            {
                object propValue = prop.GetValue(objModel, new object[0]);

                if (propValue == null || string.IsNullOrEmpty(propValue.ToString()))
                    continue;

                lstParam.Add(new SqlParameter("@" + prop.Name, propValue));
            }

            return DBHelper.ExecuteSqlDataTable(SP.ToString(), true, lstParam);
        }

        public static int ExeNonQuery(this object objModel, eSP SP)
        {
            // Looks up the text for the enum member and runs it as a non-query.
            return objModel.ExeNonQuery(new Queries().GetQuery(SP));
        }

        public static int ExeNonQuery(this object objModel, string SQLQuery)
        {
            // Binds parameters the same way as ExeQuery and returns DBHelper's non-query result.
            return DBHelper.ExecuteSqlNonQuery(SQLQuery.ToString(), false, GetSQLPara(objModel, SQLQuery));
        }

        private static List<SqlParameter> GetSQLPara(object objModel, string SQLQuery)
        {
            List<SqlParameter> lstParam = new List<SqlParameter>();

            List<string> lstFinalPropName = new List<string>();
            System.Reflection.PropertyInfo[] arrProp = objModel.GetType().GetProperties();

            // Parameter names are read from the query text: everything after the first "@" is
            // split on "@", and each piece is cut at a space, tab, CR, LF, comma, angle bracket, plus
            // or closing parenthesis. "WHERE A=@Id AND B=@Name)" yields Id and Name.
            if (SQLQuery.Contains("@"))
            {
                string strFinal = SQLQuery.Substring(SQLQuery.IndexOf("@"));
                string[] arrStrFinal = strFinal.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in arrStrFinal)
                {
                    string parmName = str.Split(new char[] { ' ', '\t', '\r', '\n', ',', '<', '>', '+', ')' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    // A name is bound once even if it repeats in the query; names ending in
                    // "DelimiterO" or "IndexO" are skipped and get no parameter.
                    if (!lstFinalPropName.Contains(parmName) && !parmName.EndsWith("DelimiterO") && !parmName.EndsWith("IndexO"))
                    {
                        try
                        {
                            // A name with no matching property makes GetProperty return null; the
                            // exception that follows is caught, so no parameter is added for that
                            // name.
                            object propValue = objModel.GetType().GetProperty(parmName).GetValue(objModel, null);
                            // Null or empty-string values are sent as DBNull, and anything else as
                            // the property value.
                            if (propValue == null || string.IsNullOrEmpty(propValue.ToString()))
                                lstParam.Add(new SqlParameter("@" + parmName, DBNull.Value));
                            else
                                lstParam.Add(new SqlParameter("@" + parmName, propValue));
                        }
                        catch { }

                        // Recorded even after a failed lookup, so an unknown name is tried only
                        // once.
                        lstFinalPropName.Add(parmName);
                    }
                }
            }
            return lstParam;
        }

        /// <summary>
        /// Get DataTable from List Object
        /// </summary>
        /// <param name="lst">List of Model</param>
        /// <returns>DataTable</returns>
        public static DataTable ToDataTable(this System.Collections.IList lst)
        {
            DataTable dt = new DataTable();

            // lst[0] needs at least one item; an empty list throws here.
            object[] customAttributes = lst[0].GetType().GetCustomAttributes(true);
            ModelAttribute modelAttribute = null;
            foreach (object attr in customAttributes)
            {
                if (attr.GetType() == typeof(ModelAttribute))
                {
                    modelAttribute = attr as ModelAttribute;
                    break;
                }
            }

            foreach (object Me in lst)
            {
                // The row is added before any columns it fills, so a column created later leaves
                // DBNull in earlier rows.
                dt.Rows.Add();
                foreach (System.Reflection.PropertyInfo prop in Me.GetType().GetProperties())
                {
                    object propValue = prop.GetValue(Me, new object[0]);

                    object[] ModelProAttr = prop.GetCustomAttributes(true);
                    ModelPropertyAttribute ModelProp = null;
                    foreach (object attr in ModelProAttr)
                    {
                        if (attr.GetType() == typeof(ModelPropertyAttribute))
                        {
                            ModelProp = attr as ModelPropertyAttribute;
                            break;
                        }
                    }

                    if (ModelProp == null)
                        continue;

                    // A null value adds no column and leaves the cell DBNull, so a property that
                    // is null in every item gets no column at all.
                    if (propValue != null)
                    {
                        if (!dt.Columns.Contains(ModelProp.ParameterName))
                            dt.Columns.Add(ModelProp.ParameterName, Validation.zIsDate(propValue) ? typeof(DateTime) : propValue.GetType());

                        // Writes into the last row, which is the one added for this item.
                        dt.Rows[dt.Rows.Count - 1][ModelProp.ParameterName] = propValue;
                    }
                }
            }

            return dt;
        }
        #endregion
    }
    #endregion
}
