/*
 * Flattens an object's public properties, using reflection, into the last row of a DataTable,
 * adding columns as they are needed and appending each column name to the newline-separated Tags
 * string. Custom-field lists become one "CF_" column per labelled field. Address values expand one
 * level into sub-columns, line-item lists are passed to SetTotalQuantity, and supply-place values
 * get description and code columns. Date-like values are rewritten as dd-MM-yyyy strings, and an
 * exception on one property is swallowed so the remaining properties are still written.
 */
using System;

namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// Prefix is prepended to every column name, so objects flattened into the same table under
        /// different prefixes get distinct columns; Tags is only ever appended to.
        /// </summary>
        public static void ObjToDatatable(object objInput, string Prefix, ref System.Data.DataTable dtInput, ref string Tags)
        {
            try
            {
                // Every write targets the last row, so repeated calls on the same table fill one
                // shared row unless the caller adds another.
                if (dtInput.Rows.Count == 0)
                {
                    dtInput.Rows.Add();
                }

                //Complete JSon 
                System.Reflection.PropertyInfo[] properties = objInput.GetType().GetProperties();
                foreach (var item in properties) //JSON
                {
                    try
                    {
                        object propCurrentValue = item.GetValue(objInput, null);
                        // For example, Prefix "Bill_" and property "terms" give "Bill_terms",
                        // which is one of the special cases handled below.
                        string ColName = Prefix + item.Name;
                        // The name is recorded before the null check, so Tags lists null
                        // properties even though no column is created for them.
                        Tags += ColName + "\n";
                        if (propCurrentValue != null)
                        {
                            //Custom Fields
                            if (item.Name.ToLower().Contains("custom_fields"))
                            {
                                // The cast requires a List of ZOHO.CustomField; any other type
                                // throws, and the per-property catch skips it.
                                foreach (var item2 in (System.Collections.Generic.List<ZOHO.CustomField>)propCurrentValue)
                                {
                                    if (item2.label != "")
                                    {
                                        // The label is passed through
                                        // ReplaceSpecialCharacterForCFLable before being joined to
                                        // Prefix and "CF_".
                                        string ColName2 = Prefix + "CF_" + ReplaceSpecialCharacterForCFLable(item2.label);
                                        if (!dtInput.Columns.Contains(ColName2))
                                        {
                                            Tags += ColName2 + "\n";
                                            dtInput.Columns.Add(ColName2, typeof(string));
                                        }
                                        // value_formatted is preferred; the raw value is used when
                                        // zIsNullOrEmpty reports the formatted one as empty.
                                        dtInput.Rows[dtInput.Rows.Count - 1][ColName2] = Utility.Validation.zIsNullOrEmpty(item2.value_formatted) ? item2.value : item2.value_formatted;
                                    }
                                }
                            }
                            else
                            {
                                //Change Date Formate
                                if (propCurrentValue.GetType() == typeof(DateTime) || (ColName.ToLower().Contains("date") && propCurrentValue.ToString().Contains("-")))
                                {
                                    // This applies to real DateTime values, and to any value whose
                                    // column name contains "date" and whose text contains '-'; if
                                    // conversion fails, the catch skips the property.
                                    propCurrentValue = Convert.ToDateTime(propCurrentValue).ToString("dd-MM-yyyy");
                                }


                                // The column type comes from the first non-null value seen; a
                                // later value that cannot be stored as that type throws and is
                                // skipped.
                                if (!dtInput.Columns.Contains(ColName))
                                    dtInput.Columns.Add(ColName, propCurrentValue.GetType());

                                if (ColName == "Bill_terms" || ColName.EndsWith("_Item_description"))
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName] = (propCurrentValue == null) ? "" : propCurrentValue.ToString().Replace("\n", "<br>");
                                else if (ColName == "Inv_place_of_supply" || ColName == "DC_place_of_supply" || ColName == "Bill_source_of_supply")
                                {
                                    eGSTState eGSTState;
                                    // The TryParse result is ignored, so unparseable text leaves
                                    // eGSTState at its default zero value.
                                    Enum.TryParse((propCurrentValue == null) ? "" : propCurrentValue.ToString(), out eGSTState);
                                    // For a member whose integer value is N, the column gets
                                    // "description [N]", and the _state and _code columns get the
                                    // description and "N".
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName] = ZALDENO.BU.GetDescription(eGSTState) + " [" + (int)eGSTState + "]";
                                    if (!dtInput.Columns.Contains(ColName + "_state")) dtInput.Columns.Add(ColName + "_state");
                                    if (!dtInput.Columns.Contains(ColName + "_code")) dtInput.Columns.Add(ColName + "_code");
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName + "_state"] = ZALDENO.BU.GetDescription(eGSTState);
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName + "_code"] = ((int)eGSTState).ToString();
                                }
                                else if (ColName == "Bill_Item_item_order")
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName] = (propCurrentValue == null) ? "" : (Utility.Validation.zToIntVal(propCurrentValue) + 1).ToString();
                                else if (propCurrentValue.GetType() == typeof(System.Collections.Generic.List<ZOHO.LineItem>))
                                {
                                    //Single level Child JSON
                                    ZALDENO.ZU.SetTotalQuantity((System.Collections.Generic.List<ZOHO.LineItem>)propCurrentValue, Prefix, ref dtInput, ref Tags);
                                }
                                else if (propCurrentValue.GetType() == typeof(ZOHO.Address))
                                {
                                    // Only one level is expanded; each sub-property becomes a
                                    // column named ColName + "_" + sub-property name.
                                    foreach (var item1 in propCurrentValue.GetType().GetProperties())
                                    {
                                        object propCurrentValue1 = item1.GetValue(propCurrentValue, null);

                                        string ColName1 = ColName + "_" + item1.Name;
                                        Tags += ColName1 + "\n";
                                        // Null sub-values produce a Tags entry but no column or
                                        // cell.
                                        if (propCurrentValue1 != null)
                                        {
                                            //Change Date Formate
                                            if (propCurrentValue1.GetType() == typeof(DateTime) || (ColName1.ToLower().Contains("date") && propCurrentValue1.ToString().Contains("-")))
                                            {
                                                propCurrentValue1 = Convert.ToDateTime(propCurrentValue1).ToString("dd-MM-yyyy");
                                            }

                                            if (!dtInput.Columns.Contains(ColName1))
                                                dtInput.Columns.Add(ColName1, propCurrentValue1.GetType());

                                            dtInput.Rows[dtInput.Rows.Count - 1][ColName1] = (propCurrentValue1 == null) ? "" : propCurrentValue1;
                                        }
                                    }
                                }
                                else
                                    dtInput.Rows[dtInput.Rows.Count - 1][ColName] = (propCurrentValue == null) ? "" : propCurrentValue;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // The message is discarded, so a failing property leaves its cell unset
                        // and the loop moves on.
                        string err = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures before the loop, such as a null table or object, and
                // leaves the table as it was.
                string err = ex.Message;
            }
        }
    }
}
