/*
 * Resolves Zoho reference records (chart of accounts, categories, warehouses, taxes) through
 * static per-organization lists that survive across calls, and reloads an organization's part of a
 * list from GetList when a lookup misses. It also caches client country codes, reconciles a
 * client's stored organizations with those Zoho returns under the client's MaxOrganization limit,
 * and flattens module objects into DataTables by reflection. The table builders share one pattern:
 * add a row, then fill the last row. Custom-field column names are collected in a ref list so
 * later tables get the same columns.
 */
using ZALDENO.ZOHO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Utility;

namespace ZALDENO
{
	public static partial class ZU
	{
		/// <summary>
		/// Matches by account name (case-insensitive) or account id within OrgId, so
		/// AccountNameOrId must not be null. When nothing matches, an empty ChartOfAccount is
		/// returned, never null. A name that Zoho also lacks causes a full refetch on every call,
		/// because only hits come from the cache.
		/// </summary>
		public static ChartOfAccount GetChartOfAccount(string AccountNameOrId, string OrgId, string AuthToken, int? ClientId = null, bool IsSearchByName = true, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
		{
			ChartOfAccount objAccount = new ChartOfAccount();
			var Accounts = lstChartOfAccountLocal.Where(o => (IsSearchByName ? o.account_name.ToLower() == AccountNameOrId.ToLower() : o.account_id.ToLower() == AccountNameOrId.ToLower()) && o.OrganizationId == OrgId).ToList();
			if (Accounts.Count > 0)
				objAccount = Accounts[0];//Retrive Account data Locally if present
			else
			{
				var lst = GetList<ChartOfAccountList>(new ZPara(), OrgId, false, "ZU.GetAccountId", AuthToken, 0, 5000, ZohoApp, true, ClientId).chartofaccounts;
				// Drops this organization's cached accounts before adding the fresh ones, so
				// repeated misses don't pile up duplicates; entries for other organizations are
				// kept.
				lstChartOfAccountLocal = lstChartOfAccountLocal.Where(o => o.OrganizationId != OrgId).ToList();
				lstChartOfAccountLocal.AddRange(lst);
				// Searches only the freshly fetched list, which now mirrors the cache for this
				// organization.
				Accounts = lst.Where(o => (IsSearchByName ? o.account_name.ToLower() == AccountNameOrId.ToLower() : o.account_id.ToLower() == AccountNameOrId.ToLower()) && o.OrganizationId == OrgId).ToList();
				if (Accounts.Count > 0)
					objAccount = Accounts[0];
			}
			return objAccount;
		}

		public static Category GetCategory(string CategoryNameOrId, string OrgId, string AuthToken, eZohoApp ZohoApp, bool IsSearchByName = true, int? ClientId = null)
		{
			Category objCategory = new Category();
			// An empty name or id skips both cache and fetch and returns a blank Category.
			if (!CategoryNameOrId.zIsNullOrEmpty())
			{
				var lstCategories = lstCategoryLocal.Where(o => (IsSearchByName ? o.name.ToLower() == CategoryNameOrId.ToLower() : o.category_id.ToLower() == CategoryNameOrId.ToLower()) && o.OrganizationId == OrgId).ToList();
				if (lstCategories.Count > 0)
					objCategory = lstCategories[0];//Retrive Category data Locally if present
				else
				{
					var lst = GetList<CategoryList>(new ZPara(), OrgId, false, "ZU.GetCategoryId", AuthToken, 0, 5000, ZohoApp, true, ClientId).categories;
					lstCategoryLocal = lstCategoryLocal.Where(o => o.OrganizationId != OrgId).ToList();
					lstCategoryLocal.AddRange(lst);
					lstCategories = lst.Where(o => (IsSearchByName ? o.name.ToLower() == CategoryNameOrId.ToLower() : o.category_id.ToLower() == CategoryNameOrId.ToLower()) && o.OrganizationId == OrgId).ToList();
					if (lstCategories.Count > 0)
						objCategory = lstCategories[0];
				}
			}
			return objCategory;
		}

		/// <summary>
		/// Returns the cached warehouses for OrgId whenever there is at least one. Otherwise it
		/// fetches page 1 of up to 200 from Zoho Inventory.
		/// </summary>
		public static List<Warehouse> GetWarehouseList(string OrgId, string AuthToken)
		{
			var Warehouses = lstWarehouseLocal.Where(o => o.OrganizationId == OrgId).ToList();//Retrive Warehouse data Locally if present
			if (Warehouses.Count > 0)
				return Warehouses;
			else
			{
				var lst = GetList<WarehouseList>(new ZPara(), OrgId, false, string.Empty, AuthToken, 1, 200, eZohoApp.ZohoInventory).warehouses;
				// Appending without first removing this organization's entries is fine here, since
				// this branch runs only when none are cached.
				lstWarehouseLocal.AddRange(lst);// Set Warehouse Data for Local Retrive
				return lst;
			}
		}

		public static Warehouse GetWarehouse(string WarehouseNameOrId, string OrgId, string AuthToken = "")
		{
			Warehouse objWarehouse = new Warehouse();
			// A warehouse matches on its lower-cased name or on an exact id, so either form of the
			// argument works.
			var Warehouses = lstWarehouseLocal.Where(o => (o.warehouse_name.ToLower() == WarehouseNameOrId.ToLower() || o.warehouse_id == WarehouseNameOrId) && o.OrganizationId == OrgId).ToList();
			if (Warehouses.Count > 0)
				objWarehouse = Warehouses[0];//Retrive Data Locally if present
			else
			{
				// Unlike GetWarehouseList, this reload asks for page 0 with size 5000 and replaces
				// the organization's cached warehouses.
				var lst = GetList<WarehouseList>(new ZPara(), OrgId, false, "ZU.GetWarehouse", AuthToken, 0, 5000, eZohoApp.ZohoInventory).warehouses;
				lstWarehouseLocal = lstWarehouseLocal.Where(o => o.OrganizationId != OrgId).ToList();
				lstWarehouseLocal.AddRange(lst);
				Warehouses = lst.Where(o => (o.warehouse_name.ToLower() == WarehouseNameOrId.ToLower() || o.warehouse_id == WarehouseNameOrId) && o.OrganizationId == OrgId).ToList();
				if (Warehouses.Count > 0)
					objWarehouse = Warehouses[0];
			}
			return objWarehouse;
		}

		/// <summary>
		/// Returns the whole Tax object, not just an id. The id is compared exactly and the name
		/// case-insensitively.
		/// </summary>
		public static Tax GetTaxIdFromName(string TaxIdOrName, string OrgId, string AuthToken, int? ClientId, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
		{
			Tax objTax = new Tax();
			var Taxes = lstTaxLocal.Where(o => (o.tax_id == TaxIdOrName || o.tax_name.ToLower() == TaxIdOrName.ToLower()) && o.OrganizationId == OrgId).ToList();
			if (Taxes.Count > 0)
				objTax = Taxes[0];//Retrive Data Locally if present
			else
			{
				var lst = GetList<TaxList>(new ZPara(), OrgId, false, "ZU.GetAccountId", AuthToken, 0, 5000, ZohoApp, true, ClientId).taxes;
				lstTaxLocal = lstTaxLocal.Where(o => o.OrganizationId != OrgId).ToList();
				lstTaxLocal.AddRange(lst);
				Taxes = lst.Where(o => (o.tax_id == TaxIdOrName || o.tax_name.ToLower() == TaxIdOrName.ToLower()) && o.OrganizationId == OrgId).ToList();
				if (Taxes.Count > 0)
					objTax = Taxes[0];
			}
			return objTax;
		}

		public static Tax GetOtherTax(string TaxIdOrName, string OrgId, string AuthToken, int? ClientId, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
		{
			Tax objTax = new Tax();
			if (TaxIdOrName.zIsNullOrEmpty())
				return objTax;
			// TCS/TDS taxes use their own cache, lstOtherTaxLocal, so they never mix with the
			// regular taxes held in lstTaxLocal.
			var Taxes = lstOtherTaxLocal.Where(o => (o.tax_id == TaxIdOrName || o.tax_name.ToLower() == TaxIdOrName.ToLower()) && o.OrganizationId == OrgId).ToList();
			if (Taxes.Count > 0)
				objTax = Taxes[0];
			else
			{
				// Two fetches, one with is_tcs_request and one with is_tds_request, are merged
				// into one list before caching.
				var lst = GetList<TaxList>(new ZPara { is_tcs_request = true }, OrgId, false, "", AuthToken, 0, 5000, ZohoApp, true, ClientId).taxes;
				lst.AddRange(GetList<TaxList>(new ZPara { is_tds_request = true }, OrgId, false, "", AuthToken, 0, 5000, ZohoApp, true, ClientId).taxes);
				lstOtherTaxLocal = lstOtherTaxLocal.Where(o => o.OrganizationId != OrgId).ToList();
				lstOtherTaxLocal.AddRange(lst);
				Taxes = lst.Where(o => (o.tax_id == TaxIdOrName || o.tax_name.ToLower() == TaxIdOrName.ToLower()) && o.OrganizationId == OrgId).ToList();
				if (Taxes.Count > 0)
					objTax = Taxes[0];
			}
			return objTax;
		}

		/// <summary>
		/// Defaults to "91" when ClientId is null or 0, or when the database has no usable code. A
		/// client's code is looked up in the cache first, then read once from the database.
		/// </summary>
		public static string GetClientCountryCode(int? ClientId)
		{
			string CountryCode = "";
			string _CountryCode = "91";
			CountryCode = "9.1.1";
			if (ClientId != null && ClientId != 0)
			{
				CountryCode = "9.1.2";
				List<NameId> lstNameId = new List<NameId>();
				try
				{
					// When the cache list is null, Where throws. The catch then creates the list
					// so the Add below works, and lstNameId stays empty, which sends control to
					// the database query.
					lstNameId = lstClientCountryCodeLocal.Where(o => o.Id == ClientId.ToString()).ToList();//lstClientCountryCodeLocal null 
				}
				catch (Exception)
				{
					lstClientCountryCodeLocal = new List<NameId>();
				}
				CountryCode = "9.1.3";
				if (lstNameId.Count > 0)
				{
					CountryCode = "9.1.4";
					_CountryCode = lstNameId[0].Name;
					CountryCode = "9.1.5";
				}
				else
				{
					CountryCode = "9.1.6";
					DataTable dt = DX.Select(new Query { ClientId = ClientId }, eSP.qry_Get_Client_Country_Currency_Code);
					CountryCode = "9.1.7";
					// The stored code is used only if a row exists and its CountryCode cell is not
					// empty.
					if (dt.Rows.Count > 0 && !dt.Rows[0][CS.CountryCode].zIsNullOrEmpty())
						_CountryCode = dt.Rows[0][CS.CountryCode].ToString();
					CountryCode = "9.1.8";
					// Even the default "91" is cached, so a client without a stored code is not
					// queried again.
					lstClientCountryCodeLocal.Add(new NameId { Id = ClientId.ToString(), Name = _CountryCode });
					CountryCode = "9.1.9";
				}
			}
			return _CountryCode;
		}

		public static List<int> GetOrganizationClient(string OrganizationId)
		{
			List<int> lst = new List<int>();
			// DefaultView.ToTable(true, ClientId) keeps one row per ClientId, so each client
			// appears once even if it has several rows for this organization.
			var dt = DX.Select(new ZohoOrganization { OrganizationId = OrganizationId });
			if (dt.Rows.Count > 0)
			{
				dt = dt.DefaultView.ToTable(true, CS.ClientId);
				foreach (DataRow r in dt.Rows)
				{
					lst.Add(r[CS.ClientId].zToInt().Value);
				}
			}
			return lst;
		}
		/// <summary>
		/// Returns the OrganizationId of the first stored row for the client. If there is no row or
		/// the query throws, it returns string.Empty.
		/// </summary>
		public static string GetOrganizationId(int ClientId)
		{
			string OrganizationId = string.Empty;
			try
			{
				List<ZohoOrganization> lstZ = DX.SelectList<ZohoOrganization>(new ZohoOrganization { ClientId = ClientId });
				if (lstZ.Count > 0)
					OrganizationId = lstZ[0].OrganizationId;
			}
			catch { }
			return OrganizationId;
		}

		/// <summary>
		/// Keeps one organization per distinct OrganizationId, taking its first row and appending
		/// the id to the name, e.g. "Acme" with id 123 becomes "Acme (123)".
		/// </summary>
		public static List<ZohoOrganization> GetAdminOrganization()
		{
			List<ZohoOrganization> lstDiscOrg = new List<ZohoOrganization>();
			List<ZohoOrganization> lstOrg = DX.SelectList<ZohoOrganization>(new ZohoOrganization());
			if (lstOrg.Count > 0)
			{
				List<string> lstDis = lstOrg.Select(o => o.OrganizationId).Distinct().ToList();
				foreach (var DisOrgId in lstDis)
				{
					var lst = lstOrg.Where(o => o.OrganizationId == DisOrgId).ToList();
					if (lst.Count > 0)
					{
						var _lst = lst[0];
						_lst.OrganizationName = _lst.OrganizationName + " (" + DisOrgId + ")";
						lstDiscOrg.Add(_lst);
					}
				}
			}
			return lstDiscOrg;
		}
		public static void SyncOrganization(int ClientId, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
		{
			var AuthToken = GetAuthToken(ZohoApp, ClientId);
			if (!AuthToken.zIsNullOrEmpty())
			{
				// Lists the client's organizations with an empty organization id first. If that
				// returns none, it retries with CS.Dummy0000000000.
				var lstOrg = GetList<OrganizationList>(new ZPara(), "", false, string.Empty, AuthToken, 0, 5000, ZohoApp, true, ClientId).organizations;
				if (lstOrg.Count == 0)
				{
					lstOrg = GetList<OrganizationList>(new ZPara(), CS.Dummy0000000000, false, string.Empty, AuthToken, 0, 5000, ZohoApp, true, ClientId).organizations;
				}
				if (lstOrg.Count > 0)
				{
					// Indexing [0] requires a Client row for ClientId. A null MaxOrganization
					// stops the sync with an error message. A value of 0 is treated as no limit in
					// every check below.
					int? Max = DX.SelectList<Client>(new Client { ClientId = ClientId })[0].MaxOrganization;
					if (Max == null)
					{
						BU.ZMessage(eMsgType.Error, string.Empty, "You have no Permission to Added Organization in this Client.");
						return;
					}
					var OrganizationCnt = DX.Select(new ZohoOrganization { ClientId = ClientId });

					// CurrentOrg is how many stored organizations may still be updated, and
					// AvailableOrg is how many new ones may be added. Example: Max 3 with 5 stored
					// rows gives CurrentOrg 3 and AvailableOrg 0; Max 5 with 3 stored rows gives
					// CurrentOrg 3 and AvailableOrg 2.
					int CurrentOrg = Max == 0 || (Max != 0 && Max.Value >= OrganizationCnt.Rows.Count) ? OrganizationCnt.Rows.Count : Max.Value;
					int AvailableOrg = Max != 0 && Max.Value >= OrganizationCnt.Rows.Count ? Max.Value - OrganizationCnt.Rows.Count : 0;
					List<ZohoOrganization> lstD = new List<ZohoOrganization>();
					List<ZohoOrganization> lstU = new List<ZohoOrganization>();
					List<ZohoOrganization> lstA = new List<ZohoOrganization>();
					foreach (var item in lstOrg)
					{
						// Trial organizations and those with no plan period are skipped, so their
						// stored rows fall into the delete step below.
						if (item.plan_name.ToUpper() == "TRIAL" || item.plan_period.zIsNullOrEmpty())
							continue;

						// Under a limit, the loop ends once both the add and update allowances are
						// used up.
						if (Max != 0 && AvailableOrg == 0 && CurrentOrg == 0)
						{
							break;
						}

						// The list entries don't carry the address, so each organization is
						// fetched in full. Those without an address are skipped.
						var aorg = Get<ZALDENO.ZOHO.Organization>(item.OrganizationId, item.OrganizationId, false, string.Empty, AuthToken, ZohoApp, true, ClientId);
						if (aorg.address == null)
							continue;
						// Blank country, state or city fall back to India, Gujarat and Surat
						// before their ids are resolved.
						var CountryId = BU.GetCountryId((aorg.address.country.zIsNullOrEmpty() ? "India" : aorg.address.country));
						var StateId = BU.GetStateId(CountryId, (aorg.address.state.zIsNullOrEmpty() ? "Gujarat" : aorg.address.state));
						var CityId = BU.GetCityId(StateId, (aorg.address.city.zIsNullOrEmpty() ? "Surat" : aorg.address.city));
						Address objAddress = new Address
						{
							Address1 = aorg.address.street_address1,
							Address2 = aorg.address.street_address2,
							Pincode = aorg.address.zip.zToInt(),
							CityId = CityId,
							StateId = StateId,
							CountryId = CountryId
						};
						// Single quotes are doubled because the id is inlined into a
						// DataTable.Select filter string.
						DataRow[] dr = OrganizationCnt.Select(CS.OrganizationId + " = '" + (aorg.OrganizationId ?? "").Replace("'", "''") + "'");
						if (dr.Length == 0)
						{
							//To Add Organization
							if (Max == 0 || AvailableOrg > 0)
							{
								// The address row is inserted immediately to get OrgAddressId. The
								// organization row itself is inserted in the batch after the loop.
								lstA.Add(new ZohoOrganization
								{
									ClientId = ClientId,
									OrganizationId = aorg.OrganizationId,
									OrganizationName = aorg.name,
									OrgAddressId = DX.Insert(objAddress)
								});
								AvailableOrg--;
							}
						}
						else
						{
							//To Update Organization
							if (Max == 0 || CurrentOrg > 0)
							{
								var _lstZOrg = new ZohoOrganization
								{
									ZohoOrganizationId = dr[0][CS.ZohoOrganizationId].zToInt(),
									ClientId = ClientId,
									OrganizationName = aorg.name
								};
								// An existing address is updated in place (asynchronously). When
								// there is none, a new address is inserted and linked to the
								// organization.
								objAddress.AddressId = dr[0][CS.OrgAddressId].zToInt();
								if (objAddress.AddressId != null)
									DX.UpdateAsync(objAddress);
								else
									_lstZOrg.OrgAddressId = DX.Insert(objAddress);
								lstU.Add(_lstZOrg);
								// Removing the matched row marks it as kept. Every row still in
								// OrganizationCnt after the loop is deleted, including rows past
								// the update limit. Example: Max 3 with 5 stored orgs all in Zoho
								// updates 3 and deletes 2.
								OrganizationCnt.Rows.Remove(dr[0]);
								CurrentOrg--;
							}
						}
					}
					//To Delete Organization 
					foreach (DataRow odr in OrganizationCnt.Rows)
						lstD.Add(new ZohoOrganization { ZohoOrganizationId = odr[CS.ZohoOrganizationId].zToInt() });
					// Inserts, updates and deletes are written as batches only after all
					// organizations have been examined.
					DX.Insert(lstA);
					DX.Update(lstU);
					DX.Delete(lstD);

				}

			}
		}
		private static int GetAuthTokenClientId(ZohoAuthToken objAuthToken)
		{
			// Reads ClientId from the first returned row, so the query must return at least one
			// row.
			return DX.Select(objAuthToken, new ZohoAuthToken { ClientId = 0 }).Rows[0][CS.ClientId].zToIntVal();
		}

		//dt Join with Line items and set dt line item into differet column
		//All the LineItem object Merge into single record
		//Eg. There is 4 foreach invoice so One Invoice 4 line items it will be 4 records coming.

		public static DataTable GetobjMargeLineItemToDataTable<T>(List<T> lstModule, ref List<string> lstColumn)
		{
			DataTable dtInput = new DataTable();
			foreach (T objModule in lstModule)
			{
				var Module = (object)objModule;
				// The module type must expose a line_items property of type List<LineItem>, or
				// this cast and lookup fail.
				var LineItems = (List<LineItem>)Module.GetType().GetProperty("line_items").GetValue(Module);
				if (LineItems != null)
				{
					foreach (LineItem li in LineItems)
					{
						// A new row is added before filling, because AddobjDetailToDT and
						// AddCustomFieldData always write to the last row.
						dtInput.Rows.Add();
						AddobjDetailToDT<object>(Module, ref dtInput);
						// The module is written before the line item, and only empty cells are
						// filled, so where both share a property name, the module's value stays in
						// that column.
						AddobjDetailToDT<LineItem>(li, ref dtInput);
						AddCustomFieldData(ref dtInput, ref lstColumn, li.item_custom_fields);
					}
				}
				else
				{
					dtInput.Rows.Add();
					AddobjDetailToDT<object>(Module, ref dtInput);
				}
			}
			// Computed columns depend on the DiscountPerc column, which AddobjDetailToDT adds when
			// a non-null discount is seen. Example: item_total 1000, DiscountPerc 10 and
			// tax_percentage 18 give DiscountAmount 100, ItemTax 162 and ItemAmount 1062.
			if (dtInput.Columns.Contains("item_total") && dtInput.Columns.Contains("tax_percentage") && !dtInput.Columns.Contains("ItemTax") && !dtInput.Columns.Contains("ItemAmount") && dtInput.Columns.Count > 0)
			{
				dtInput.Columns.Add(CS.DiscountAmount, typeof(decimal), @"item_total * " + CS.DiscountPerc + " / 100");
				dtInput.Columns.Add(CS.ItemTax, typeof(decimal), @"(item_total-DiscountAmount) * tax_percentage / 100");
				dtInput.Columns.Add(CS.ItemAmount, typeof(decimal), @"item_total-DiscountAmount+ ItemTax");
			}

			// Adds every custom-field column collected so far, so tables built from different
			// calls share the same columns.
			foreach (string column in lstColumn)
			{
				if (!dtInput.Columns.Contains(column))
					dtInput.Columns.Add(column, typeof(string));
			}

			return dtInput;
		}

		public static void AddobjDetailToDT<T>(T objModule, ref DataTable dtInput, bool IseplaceWithTalreviaCaption = false)
		{
			// GetType reflects the runtime type, so a module passed as object still yields its own
			// properties. Null values are skipped and create no column.
			PropertyInfo[] properties = objModule.GetType().GetProperties();
			foreach (PropertyInfo property in properties)
			{
				object propertyValue = property.GetValue(objModule, null);
				var Column = IseplaceWithTalreviaCaption ? toTalreviaCaption(property.Name) : property.Name;
				if (propertyValue != null)
				{
					if (!dtInput.Columns.Contains(Column))
					{
						try
						{
							// The first non-null value fixes a column's type: DateTime for known
							// date names or date-like values, otherwise the value's own type. If
							// adding the column fails, it is added again with the value's type.
							dtInput.Columns.Add(Column, IsDateColumn(Column) || Validation.zIsDate(propertyValue) ? typeof(DateTime) : propertyValue.GetType());
						}
						catch
						{
							dtInput.Columns.Add(Column, propertyValue.GetType());
						}
					}
					// The first value written to a cell wins, and later objects in the same row
					// don't overwrite it.
					if (dtInput.Rows[dtInput.Rows.Count - 1][Column].zIsNullOrEmpty())
						dtInput.Rows[dtInput.Rows.Count - 1][Column] = propertyValue;

					// A discount property also fills DiscountPerc with "%" removed, e.g. "10%"
					// becomes 10 in a decimal column, which feeds the computed columns above.
					if (Column == "discount")
					{
						if (!dtInput.Columns.Contains(CS.DiscountPerc))
						{
							dtInput.Columns.Add(CS.DiscountPerc, typeof(decimal));
						}
						if (dtInput.Rows[dtInput.Rows.Count - 1][CS.DiscountPerc].zIsNullOrEmpty())
							dtInput.Rows[dtInput.Rows.Count - 1][CS.DiscountPerc] = propertyValue != null ? propertyValue.ToString().Replace("%", "") : "0";
					}
				}

			}
		}


		public static DataTable lsttoDataTable<T>(List<T> lstModule, ref List<string> lstColumn)
		{
			DataTable dt = new DataTable();
			foreach (T objModule in lstModule)
			{
				var Module = (object)objModule;
				if (!dt.Columns.Contains(CS.VoucherType))
					dt.Columns.Add(CS.VoucherType);
				dt.Rows.Add();
				// VoucherType starts as the runtime type name. For an Invoice whose type is
				// "debit_note", it is changed to DebitNote below.
				var VoucherType = Module.GetType().Name;
				if (VoucherType == eVoucherType.Invoice.ToString())
				{
					dt.Rows[dt.Rows.Count - 1][CS.VoucherType] = Module.GetType().Name;
				}
				else
					dt.Rows[dt.Rows.Count - 1][CS.VoucherType] = Module.GetType().Name;
				PropertyInfo[] properties = Module.GetType().GetProperties();
				foreach (PropertyInfo property in properties)
				{
					object propertyValue = property.GetValue(Module, null);

					if (propertyValue != null)
					{
						if (!dt.Columns.Contains(property.Name))
						{
							try
							{
								// Column type precedence: date names, then any name ending in
								// "_number" as string so that document numbers aren't typed as
								// numbers, then date-like values, then the value's runtime type.
								if (IsDateColumn(property.Name))
									dt.Columns.Add(property.Name, typeof(DateTime));
								else if (IsStringColumn(property.Name))
									dt.Columns.Add(property.Name, typeof(string));
								else if (Validation.zIsDate(propertyValue))
									dt.Columns.Add(property.Name, typeof(DateTime));
								else
									dt.Columns.Add(property.Name, propertyValue.GetType());
							}
							catch
							{
								dt.Columns.Add(property.Name, propertyValue.GetType());
							}
						}
						// Empty values leave the cell unset, so the "debit_note" check only sees
						// values that were written.
						if (!propertyValue.zIsNullOrEmpty())
						{
							dt.Rows[dt.Rows.Count - 1][property.Name] = propertyValue;
							if (VoucherType == eVoucherType.Invoice.ToString() && property.Name == "type")
							{
								if (propertyValue.ToString() == "debit_note")
								{
									dt.Rows[dt.Rows.Count - 1][CS.VoucherType] = eVoucherType.DebitNote;
								}
							}
						}
					}
				}
				// Modules without a custom_fields property throw here, and the exception is
				// swallowed so the row is still kept.
				try
				{
					var custom_fields = (List<CustomField>)Module.GetType().GetProperty("custom_fields").GetValue(Module);
					AddCustomFieldData(ref dt, ref lstColumn, custom_fields);
				}
				catch
				{ }
			}
			// Missing custom-field columns get a default of "", so rows read as empty strings
			// rather than DBNull.
			foreach (string column in lstColumn)
			{
				if (!dt.Columns.Contains(column))
				{
					DataColumn col = new DataColumn();
					col.ColumnName = column;
					col.DefaultValue = "";
					col.DataType = typeof(string);
					dt.Columns.Add(col);
				}
			}
			return dt;
		}
		/// <summary>
		/// Changes the current thread's culture and UI culture to a dd-MM-yyyy short date pattern
		/// before parsing. This also affects later parsing and formatting on that thread.
		/// </summary>
		private static string GetDateFormate(object StrDate)
		{
			CultureInfo ci = new CultureInfo(CultureInfo.CurrentCulture.Name);
			ci.DateTimeFormat.ShortDatePattern = "dd'-'MM'-'yyyy";
			ci.DateTimeFormat.LongTimePattern = "hh':'mm tt";
			Thread.CurrentThread.CurrentCulture = ci;
			Thread.CurrentThread.CurrentUICulture = ci;
			return Convert.ToDateTime(StrDate).ToString(CS.ddMMyyyy);
		}

		private static bool IsDateColumn(string ColumnName)
		{

			return ColumnName == CS.date || ColumnName == CS.created_time || ColumnName == CS.last_modified_time ||
				ColumnName == CS.due_date || ColumnName == CS.journal_date;
		}
		/// <summary>
		/// Example: "invoice_number" and "bill_number" are kept as strings.
		/// </summary>
		private static bool IsStringColumn(string ColumnName)
		{

			return ColumnName.EndsWith("_number");
		}

		public static void AddCustomFieldData(ref DataTable dtInput, ref List<string> lstColumn, List<CustomField> custom_fields)
		{
			if (custom_fields == null)
				return;
			foreach (CustomField item in custom_fields)
			{
				// Spaces in labels become underscores, e.g. "Sales Rep" becomes "Sales_Rep". If
				// two fields share a label, the later value overwrites the earlier one in the last
				// row.
				string Column = item.label.Replace(" ", "_");
				if (Column != "")
				{
					if (!dtInput.Columns.Contains(Column))
					{
						// Newly seen columns are recorded in the caller's lstColumn so later rows
						// and tables can add them.
						if (!lstColumn.Contains(Column))
							lstColumn.Add(Column);
						dtInput.Columns.Add(Column, typeof(string));
					}
					dtInput.Rows[dtInput.Rows.Count - 1][Column] = item.value;
				}
			}
		}

		public static string GetZOHOLink(eModule Module, string ModuleId, string Caption, string OrganizationId, eZohoApp ZohoApp = eZohoApp.ZohoBooks, string CssClass = "")
		{
			// An empty ModuleId yields "" rather than a link, and an empty caption falls back to
			// "View".
			if (ModuleId.zIsNullOrEmpty())
				return "";
			Caption = Caption.zIsNullOrEmpty() ? "View" : Caption;
			string URL = ZU.GetZOHOLinkURL(Module, ModuleId, OrganizationId, "", ZohoApp);
			// The URL, CSS class and caption are HTML-encoded before being placed into the anchor
			// markup.
			string HTML = "<a href='" + WebUtility.HtmlEncode(URL) + "' class='nounderline " + WebUtility.HtmlEncode(CssClass) + "' target='_blank'>" + WebUtility.HtmlEncode(Caption) + " <i style='font-size: 10px; color: #0667d6;' class='fa fa-external-link'></i> </a> ";
			return HTML;
		}
	}
}
