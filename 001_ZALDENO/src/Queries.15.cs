/*
 * Builds the SQL text for several listing and lookup screens and for one analytics sync, each
 * method returning a fixed parameterised query string for the caller to run. Every filter takes
 * the form (@X IS NULL OR ...), so a parameter passed as NULL switches that condition off, but
 * each parameter named in the text still has to be supplied. The paged list queries share one
 * pattern: they number the filtered rows into the temp table #SM, then return the slice between
 * @FromRow and @ToRow, with a TotalRecord column. The CPTemplate and CFacility list queries also
 * rely on a #OrganizationIdIn table, and they place the GetINQuery text before their own SQL.
 */
using System;

namespace ZALDENO
{
    public partial class Queries
    {
        #region Org Sync

        /// <summary>
        /// Returns one flat row per combination of RFQ, item, vendor, item custom field and vendor
        /// parameter value. The inner joins drop any RFQ that has no item, any item whose group is
        /// missing and any item that has no vendor. The left joins keep those rows but multiply
        /// them: for an item with 3 custom fields and 2 vendors holding 4 parameter values each,
        /// the result has 3×4 + 3×4 = 24 rows, and a missing side counts as 1.
        /// </summary>
        public static String qry_Get_RFQDetail_For_SyncToAnalytics()
        {
            // Style 105 in CONVERT formats dates as dd-mm-yyyy, which fills the ten characters of
            // VARCHAR(10) exactly. The CASE labels have no ELSE, so a code outside the listed
            // values gives a NULL label while the raw code column still carries the number. The
            // parameter join also requires ICP.ItemGroupId to equal the item's group, so a value
            // recorded against another group's parameter keeps its IPV columns but has NULL ICP
            // columns. The @FromTime and @ToTime bounds are both inclusive on LastUpdateTime.
            return @"
SELECT
	ZohoRFQ.RFQId,
	ZohoRFQ.OrganizationId,
	ZohoRFQ.RFQNumber,
    CONVERT(VARCHAR(10), ZohoRFQ.RFQDate, 105) RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,
	ZohoRFQ.eStatus,
    ZohoRFQ.eModule,
    CASE WHEN ZohoRFQ.eModule = 1 THEN 'Invoice'
         WHEN ZohoRFQ.eModule = 2 THEN 'Sales Order'
         WHEN ZohoRFQ.eModule = 3 THEN 'Customer'
         WHEN ZohoRFQ.eModule = 4 THEN 'Item'
         WHEN ZohoRFQ.eModule = 5 THEN 'Credit Note'
         WHEN ZohoRFQ.eModule = 6 THEN 'Debit Note'
         WHEN ZohoRFQ.eModule = 7 THEN 'Payment Received'
         WHEN ZohoRFQ.eModule = 8 THEN 'Purchase Order'
         WHEN ZohoRFQ.eModule = 9 THEN 'Payment Made'
         WHEN ZohoRFQ.eModule = 10 THEN 'Bills'
         WHEN ZohoRFQ.eModule = 11 THEN 'Packages'
         WHEN ZohoRFQ.eModule = 12 THEN 'Transfer Orders'
         WHEN ZohoRFQ.eModule = 13 THEN 'Estimate'
         WHEN ZohoRFQ.eModule = 14 THEN 'Vendors'
         WHEN ZohoRFQ.eModule = 15 THEN 'Contact'
         WHEN ZohoRFQ.eModule = 16 THEN 'Expense'
         WHEN ZohoRFQ.eModule = 17 THEN 'Batches'
         WHEN ZohoRFQ.eModule = 18 THEN 'Picklist' END AS Module,

    ZohoRFQ.ModuleId,
	ZohoRFQ.TermsAndCondition,

	Item.RFQItemId,
	Item.ItemName,
	Item.Quantity,
    CONVERT(VARCHAR(10), Item.DeliveryDate, 105) DeliveryDate,
	Item.ZohoItemId,
    Item.ePOStatus,
    CASE WHEN Item.ePOStatus = 1 THEN 'No'
         WHEN Item.ePOStatus = 2 THEN 'Yes' END AS IsPOCreated,

	ItemGroup.ItemGroupId,
	ItemGroup.GroupName,
	ItemGroup.ProfitPerc,
	ItemGroup.ZohoCategoryId,
	ItemGroup.ZohoParentCategoryId,

	IV.RFQItemVendorId,
	IV.ZohoContactId,
	IV.VendorRate,
    IV.eVendorResponse,
    CASE WHEN IV.eVendorResponse = 1 THEN 'Refused'
         WHEN IV.eVendorResponse = 2 THEN 'Accepted'
         WHEN IV.eVendorResponse = 3 THEN 'Attempt Later'
         WHEN IV.eVendorResponse = 4 THEN 'Sample Required' END AS VendorResponse,

	IV.DeliveryDay,
	IV.Note,
    IV.eAccepted,
    CASE WHEN IV.eAccepted = 1 THEN 'Yes'
         WHEN IV.eAccepted = 2 THEN 'No' END AS IsAccepted,

	ItemCF.ZohoRFQItemCFId,
	ItemCF.Value ItemCFValue,
	
	ZCF.ZohoCustomFieldId,
	ZCF.ZBCFId,
	ZCF.SerialNo ItemCFSerialNo,
    ZCF.eFieldDataType,
    CASE WHEN ZCF.eFieldDataType = 1 THEN 'Text Box (Single Line)'
         WHEN ZCF.eFieldDataType = 2 THEN 'Email'
         WHEN ZCF.eFieldDataType = 3 THEN 'URL'
         WHEN ZCF.eFieldDataType = 4 THEN 'Phone'
         WHEN ZCF.eFieldDataType = 5 THEN 'Number'
         WHEN ZCF.eFieldDataType = 6 THEN 'Decimal'
         WHEN ZCF.eFieldDataType = 7 THEN 'Amount'
         WHEN ZCF.eFieldDataType = 8 THEN 'Percentage'
         WHEN ZCF.eFieldDataType = 9 THEN 'Date'
         WHEN ZCF.eFieldDataType = 12 THEN 'Dropdown'
         WHEN ZCF.eFieldDataType = 15 THEN 'Text Box (Multi-line)'
         WHEN ZCF.eFieldDataType = 16 THEN 'Attachment'
         WHEN ZCF.eFieldDataType = 17 THEN 'Text Box (Comma Separate)' END AS ItemCFDataType,

	ZCF.DropDownCFField ItemCFDropDownItems,
	ZCF.Name ItemCFName,
	
	IPV.ItemParaValueId,
	IPV.ParaValue,

	ICP.ItemCategoryParaId,
	ICP.ParaName,
	ICP.SerialNo ParaSerialNo,
    ICP.eFieldDataType eParaFieldDataType,
    CASE WHEN ICP.eFieldDataType = 1 THEN 'Text Box (Single Line)'
         WHEN ICP.eFieldDataType = 2 THEN 'Email'
         WHEN ICP.eFieldDataType = 3 THEN 'URL'
         WHEN ICP.eFieldDataType = 4 THEN 'Phone'
         WHEN ICP.eFieldDataType = 5 THEN 'Number'
         WHEN ICP.eFieldDataType = 6 THEN 'Decimal'
         WHEN ICP.eFieldDataType = 7 THEN 'Amount'
         WHEN ICP.eFieldDataType = 8 THEN 'Percentage'
         WHEN ICP.eFieldDataType = 9 THEN 'Date'
         WHEN ICP.eFieldDataType = 12 THEN 'Dropdown'
         WHEN ICP.eFieldDataType = 15 THEN 'Text Box (Multi-line)'
         WHEN ICP.eFieldDataType = 16 THEN 'Attachment'
         WHEN ICP.eFieldDataType = 17 THEN 'Text Box (Comma Separate)' END AS ParaFieldDataType,

	ICP.Placeholder ParaPlaceholder,
	ICP.UnitName ParaUnitName,
	ICP.DropDownFieldPara ParaDropDownItems

FROM ZohoRFQ
	INNER JOIN ZohoRFQItem Item ON Item.RFQId = ZohoRFQ.RFQId
	INNER JOIN ZohoItemGroup ItemGroup ON ItemGroup.ItemGroupId = Item.ItemGroupId
	INNER JOIN ZohoRFQItemVendor IV ON IV.RFQItemId = Item.RFQItemId

	LEFT JOIN ZohoRFQItemCF ItemCF ON ItemCF.RFQItemId = Item.RFQItemId
	LEFT JOIN ZohoCustomField ZCF ON ZCF.ZohoCustomFieldId = ItemCF.ZohoCustomFieldId

	LEFT JOIN ZohoItemParaValue IPV ON IPV.RFQItemVendorId = IV.RFQItemVendorId
	LEFT JOIN ZohoItemCategoryPara ICP ON ICP.ItemCategoryParaId = IPV.ItemCategoryParaId AND ICP.ItemGroupId = ItemGroup.ItemGroupId
      
WHERE
	(@OrganizationId IS NULL OR ZohoRFQ.OrganizationId = @OrganizationId)
AND (@eStatus 		 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@FromTime	     IS NULL OR ZohoRFQ.LastUpdateTime  >= @FromTime)
AND (@ToTime	     IS NULL OR ZohoRFQ.LastUpdateTime  <= @ToTime)
";
        }

        #endregion Org Sync

        #region CPTemplate

        public static String qry_CPTemplate()
        {
            // ROW_NUMBER is evaluated after the GROUP BY, so RowIndex counts the distinct grouped
            // rows and has no gaps. TotalRecord is counted over all of #SM before the
            // @FromRow/@ToRow slice is taken, and both bounds are inclusive. For example, with 57
            // matches, FromRow 11 and ToRow 20 return rows 11 to 20, and each of them carries
            // TotalRecord 57. In @MasterSearch, any % or _ the user types acts as a LIKE wildcard.
            return GetINQuery("OrganizationIdIn") + @"
--qry_CPTemplate

SELECT ROW_NUMBER() OVER (ORDER BY CPTemplate.eStatus, CPTemplate.CPTemplateId DESC) as RowIndex,

	CPTemplate.CPTemplateId,
	CPTemplate.TemplateName,
	CPTemplate.eTemplate,
	CPTemplate.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From ZohoCPTemplate CPTemplate
    INNER JOIN ZohoOrganization ON ZohoOrganization.OrganizationId = CPTemplate.OrganizationId
        
WHERE
	(@CPTemplateId	    IS NULL OR CPTemplate.CPTemplateId = @CPTemplateId)
AND	(@TemplateName     	IS NULL OR CPTemplate.TemplateName = @TemplateName)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@ClientId	        IS NULL OR ZohoOrganization.ClientId = @ClientId)
AND (@OrganizationIdIn  IS NULL OR ZohoOrganization.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))

AND	(@MasterSearch		IS NULL OR CPTemplate.TemplateName LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	 IS NULL OR CPTemplate.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR CPTemplate.eStatus <> @eStatusNot)

Group By

    CPTemplate.CPTemplateId,
	CPTemplate.TemplateName,
	CPTemplate.eTemplate,
	CPTemplate.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }

        /// <summary>
        /// Returns every detail line of the matching templates, with the template and organization
        /// columns repeated on each line. It is not paged and has no ORDER BY, so the row order is
        /// whatever the server produces. With every parameter NULL, it returns all detail lines of
        /// all templates.
        /// </summary>
        public static String qry_CPTemplateDetail()
        {
            // The filters work on template and organization columns, apart from
            // @CPTemplateDetailId. Filtering by @eTemplate or by @TemplateName therefore returns
            // all detail lines of each template that matches.
            return @"
--qry_CPTemplateDetail

SELECT

	CPTemplate.CPTemplateId,
	CPTemplate.TemplateName,
	CPTemplate.eTemplate,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.ClientId,
    ZohoOrganization.OrganizationName,

    CPTemplateDetail.CPTemplateDetailId,
    CPTemplateDetail.eTemplateDetail,
    CPTemplateDetail.Description,
    CPTemplateDetail.Extention

From ZohoCPTemplateDetail  CPTemplateDetail
    INNER JOIN ZohoCPTemplate CPTemplate ON CPTemplate.CPTemplateId = CPTemplateDetail.CPTemplateId
    INNER JOIN ZohoOrganization ON ZohoOrganization.OrganizationId = CPTemplate.OrganizationId
        
WHERE
	(@CPTemplateDetailId IS NULL OR CPTemplateDetail.CPTemplateDetailId = @CPTemplateDetailId)
AND	(@CPTemplateId	    IS NULL OR CPTemplate.CPTemplateId = @CPTemplateId)
AND	(@TemplateName     	IS NULL OR CPTemplate.TemplateName = @TemplateName)
AND	(@eTemplate     	IS NULL OR CPTemplate.eTemplate = @eTemplate)
AND	(@MasterSearch		IS NULL OR CPTemplate.TemplateName LIKE '%' + @MasterSearch +'%')

";
        }

        #endregion CPTemplate

        #region CFacility

        public static String qry_CFacility()
        {
            // The GROUP BY lists every selected column, so it only merges exact duplicate rows.
            // Because each facility joins one organization by key, every facility normally gives
            // one numbered row.
            return GetINQuery("OrganizationIdIn") + @"
--qry_CFacility

SELECT ROW_NUMBER() OVER (ORDER BY CFacility.eStatus, CFacility.CFacilityId DESC) as RowIndex,

	CFacility.CFacilityId,
	CFacility.FacilityName,
	CFacility.Extention,
	CFacility.IsDefaultFacility,
	CFacility.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From ZohoCFacility CFacility
    INNER JOIN ZohoOrganization ON ZohoOrganization.OrganizationId = CFacility.OrganizationId
        
WHERE
	(@CFacilityId	    IS NULL OR CFacility.CFacilityId = @CFacilityId)
AND	(@FacilityName     	IS NULL OR CFacility.FacilityName = @FacilityName)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@ClientId	        IS NULL OR ZohoOrganization.ClientId = @ClientId)
AND (@OrganizationIdIn  IS NULL OR ZohoOrganization.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))

AND	(@MasterSearch		IS NULL OR CFacility.FacilityName LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	 IS NULL OR CFacility.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR CFacility.eStatus <> @eStatusNot)

Group By

    CFacility.CFacilityId,
	CFacility.FacilityName,
	CFacility.Extention,
	CFacility.IsDefaultFacility,
	CFacility.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }

        /// <summary>
        /// Lists the facility records saved against quotations, joined to their facility definition
        /// and organization. It is not paged, and it is sorted by facility status and then by
        /// ascending facility id, so the records for one facility come out together.
        /// </summary>
        public static String qry_CFacilityData()
        {
            // The returned FacilityName comes from CFacilityData, while @FacilityName and
            // @MasterSearch are compared with CFacility.FacilityName. A search therefore matches
            // on the facility definition's name, not on the name stored with the quotation record.
            return @"
--qry_CFacilityData

SELECT
	CFacilityData.CFacilityDataId,
	CFacilityData.QuotationId,
	CFacilityData.FacilityName,

	CFacility.CFacilityId,
	CFacility.Extention,
	CFacility.IsDefaultFacility,
	CFacility.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

From ZohoCFacilityData CFacilityData
    INNER JOIN ZohoCFacility CFacility ON CFacility.CFacilityId = CFacilityData.CFacilityId
    INNER JOIN ZohoOrganization ON ZohoOrganization.OrganizationId = CFacility.OrganizationId
        
WHERE
	(@CFacilityDataId   IS NULL OR CFacilityData.CFacilityDataId = @CFacilityDataId)
AND	(@QuotationId	    IS NULL OR CFacilityData.QuotationId = @QuotationId)
AND	(@CFacilityId	    IS NULL OR CFacility.CFacilityId = @CFacilityId)
AND	(@FacilityName     	IS NULL OR CFacility.FacilityName = @FacilityName)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@ClientId	        IS NULL OR ZohoOrganization.ClientId = @ClientId)

AND	(@MasterSearch		IS NULL OR CFacility.FacilityName LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	 IS NULL OR CFacility.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR CFacility.eStatus <> @eStatusNot)

GROUP BY
	CFacilityData.CFacilityDataId,
	CFacilityData.QuotationId,
	CFacilityData.FacilityName,

	CFacility.CFacilityId,
	CFacility.Extention,
	CFacility.IsDefaultFacility,
	CFacility.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

ORDER BY CFacility.eStatus, CFacility.CFacilityId
";
        }

        #endregion CFacility

        #region qry_LoadingSlip

        /// <summary>
        /// Paged list of loading slips with the customer name, client and organization, ordered by
        /// status and then by newest slip id. Every join is a LEFT JOIN, so a slip with no matching
        /// client, contact or organization still appears, with NULL in those columns.
        /// </summary>
        public static String qry_LoadingSlip()
        {
            // The organization join goes through a subquery that picks a single ZohoOrganizationId
            // for the slip's OrganizationId. Without it, several organization rows sharing that
            // OrganizationId would each repeat the slip and inflate TotalRecord. @Date matches the
            // stored Date exactly, while @FromDate and @ToDate form an inclusive range.
            // @MasterSearch checks the sales order number, slip number, remark and customer name,
            // so a row is kept if any one of them matches.
            return @"
--qry_LoadingSlip

SELECT ROW_NUMBER() OVER (ORDER BY ZohoLoadingSlip.eStatus, ZohoLoadingSlip.LoadingSlipId DESC) as RowIndex,

ZohoLoadingSlip.LoadingSlipId,
ZohoLoadingSlip.CustomerId,
ZohoLoadingSlip.SalesOrderId,
ZohoLoadingSlip.SalesOrderNo,
ZohoLoadingSlip.LoadingSlipNo,
ZohoLoadingSlip.Date,
ZohoLoadingSlip.Remark,
ZohoLoadingSlip.eStatus,
ZohoLoadingSlip.VehicleNo,
ZohoLoadingSlip.eProcessStatus,
CASE WHEN ZohoLoadingSlip.eProcessStatus = 1 THEN 'Draft'
     WHEN ZohoLoadingSlip.eProcessStatus = 2 THEN 'Confirm'
     WHEN ZohoLoadingSlip.eProcessStatus = 3 THEN 'Inprocess'
     WHEN ZohoLoadingSlip.eProcessStatus = 4 THEN 'Hold'
     WHEN ZohoLoadingSlip.eProcessStatus = 5 THEN 'Complete' END AS ProcessStatus,

ZohoLoadingSlip.eApprovalStatus,
CASE WHEN ZohoLoadingSlip.eApprovalStatus = 1 THEN 'Draft'
     WHEN ZohoLoadingSlip.eApprovalStatus = 2 THEN 'Pending'
     WHEN ZohoLoadingSlip.eApprovalStatus = 3 THEN 'Approved' END AS ApprovalStatus,

ZohoContact.ContactName CustomerName,

Client.ClientId,
Client.ClientName,

ZohoOrganization.OrganizationId,
ZohoOrganization.OrganizationName

INTO #SM
From ZohoLoadingSlip
    LEFT JOIN Client ON Client.ClientId = ZohoLoadingSlip.ClientId
    LEFT JOIN ZohoContact ON ZohoContact.ZohoContactId = ZohoLoadingSlip.CustomerId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoLoadingSlip.OrganizationId)

WHERE
	(@LoadingSlipId	   IS NULL OR ZohoLoadingSlip.LoadingSlipId = @LoadingSlipId)
AND	(@LoadingSlipNo    IS NULL OR ZohoLoadingSlip.LoadingSlipNo = @LoadingSlipNo)
AND	(@SalesOrderId     IS NULL OR ZohoLoadingSlip.SalesOrderId  = @SalesOrderId)
AND	(@Date             IS NULL OR ZohoLoadingSlip.Date = @Date)
AND	(@OrganizationId   IS NULL OR ZohoLoadingSlip.OrganizationId = @OrganizationId)

AND (@FromDate		   IS NULL OR ZohoLoadingSlip.Date   >= @FromDate)
AND (@ToDate		   IS NULL OR ZohoLoadingSlip.Date   <= @ToDate)

AND	(@MasterSearch		IS NULL OR (ZohoLoadingSlip.SalesOrderNo LIKE '%' + @MasterSearch +'%'
                              OR ZohoLoadingSlip.LoadingSlipNo LIKE '%' + @MasterSearch +'%'
                              OR ZohoLoadingSlip.Remark LIKE '%' + @MasterSearch +'%'
                              OR ZohoContact.ContactName LIKE '%' + @MasterSearch +'%'))

AND (@eProcessStatus 	 IS NULL OR ZohoLoadingSlip.eProcessStatus = @eProcessStatus)
AND (@eApprovalStatus 	 IS NULL OR ZohoLoadingSlip.eApprovalStatus = @eApprovalStatus)
AND (@eStatus 	 IS NULL OR ZohoLoadingSlip.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoLoadingSlip.eStatus <> @eStatusNot)

Group By

    ZohoLoadingSlip.LoadingSlipId,
    ZohoLoadingSlip.CustomerId,
    ZohoLoadingSlip.SalesOrderId,
    ZohoLoadingSlip.SalesOrderNo,
    ZohoLoadingSlip.LoadingSlipNo,
    ZohoLoadingSlip.Date,
    ZohoLoadingSlip.Remark,
    ZohoLoadingSlip.eStatus,
    ZohoLoadingSlip.VehicleNo,
    ZohoLoadingSlip.eProcessStatus,
    ZohoLoadingSlip.eApprovalStatus,
    ZohoContact.ContactName,

    Client.ClientId,
    Client.ClientName,


    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }

        #endregion

        #region qry_LoadingSlipItemBatch

        /// <summary>
        /// Returns one row per batch line of each loading slip item, with all columns of the batch,
        /// the item and the slip. Columns that share a name across the three tables, such as the
        /// join keys, appear more than once, and the slip's Remark is repeated as LoadingSlipRemark
        /// so a reader can tell it apart. RowIndex is computed, but the query neither pages nor
        /// stores rows in #SM.
        /// </summary>
        public static String qry_LoadingSlipItemBatch()
        {
            // All joins are inner, so a slip with no items, or an item with no batch lines, adds
            // no rows. Unlike the slip list, @MasterSearch here does not search the customer name.
            return @"
--qry_LoadingSlipItemBatch

SELECT ROW_NUMBER() OVER (ORDER BY ZohoLoadingSlip.eStatus, ZohoLoadingSlip.LoadingSlipId DESC) as RowIndex,

ZohoLoadingSlipItemBatch.*,

ZohoLoadingSlipItem.*,

ZohoLoadingSlip.*,
ZohoLoadingSlip.Remark LoadingSlipRemark

From ZohoLoadingSlipItemBatch
    INNER JOIN ZohoLoadingSlipItem ON ZohoLoadingSlipItem.LoadingSlipItemId = ZohoLoadingSlipItemBatch.LoadingSlipItemId
    INNER JOIN ZohoLoadingSlip ON ZohoLoadingSlip.LoadingSlipId = ZohoLoadingSlipItem.LoadingSlipId
        
WHERE
	  (@LoadingSlipId IS NULL OR ZohoLoadingSlip.LoadingSlipId = @LoadingSlipId)

AND	(@MasterSearch  IS NULL OR (ZohoLoadingSlip.SalesOrderNo LIKE '%' + @MasterSearch +'%'
                             OR ZohoLoadingSlip.LoadingSlipNo LIKE '%' + @MasterSearch +'%'
                             OR ZohoLoadingSlip.Remark LIKE '%' + @MasterSearch +'%'))

AND (@SalesOrderId  IS NULL OR ZohoLoadingSlip.SalesOrderId = @SalesOrderId)

AND (@eStatus 	 IS NULL OR ZohoLoadingSlip.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoLoadingSlip.eStatus <> @eStatusNot)
";
        }

        #endregion qry_LoadingSlipItemBatch

        #region LoadingSlipNo

        /// <summary>
        /// Returns the largest LoadingSlipNo among the matching slips as a single row. When nothing
        /// matches, that row holds NULL. Duplicate rows from the joins do not change the MAX.
        /// </summary>
        public static String qry_LoadingSlipNo()
        {
            // The organization is reached through the slip's client, not through the slip's own
            // OrganizationId. @OrganizationId therefore matches every slip whose client owns that
            // organization. The LEFT JOIN means a client with no organization still counts when
            // @OrganizationId is NULL.
            return @"
--qry_LoadingSlipNo
Select 
    Max(ZohoLoadingSlip.LoadingSlipNo) as LoadingSlipNo
From ZohoLoadingSlip
    INNER JOIN Client ON Client.ClientId = ZohoLoadingSlip.ClientId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ClientId = Client.ClientId

Where 
	(@Date             IS NULL OR ZohoLoadingSlip.Date = @Date)
AND	(@OrganizationId   IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND (@eStatus 	 IS NULL OR ZohoLoadingSlip.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoLoadingSlip.eStatus <> @eStatusNot)
";
        }

        #endregion LoadingSlipNo

        #region ChequeLeaf

        /// <summary>
        /// Paged list of cheque leaves with the name of their cheque setting, numbered by eStatus
        /// and then by ascending cheque number. The inner joins to ChequeBook and ChequeSetting
        /// leave out any leaf whose book or setting row is missing.
        /// </summary>
        public static string qry_ChequeLeaf()
        {
            // The CASE ends in ELSE 'Pending', so an unknown or NULL eChequeStatus shows as
            // Pending. The ORDER BY on the SELECT INTO does not set the order of #SM; the page
            // boundaries depend only on RowIndex. Some filters, such as @ContactId and
            // @ZohoBillId, use columns that are not returned. The cheque number and cheque date
            // ranges are inclusive at both ends, and @eChequeStatusNot can be combined with
            // @eChequeStatus.
            return @"
SELECT
	ROW_NUMBER() OVER (ORDER BY ChequeLeaf.eStatus, ChequeLeaf.ChequeNumber) as RowIndex,

    ChequeLeaf.ChequeLeafId,
    ChequeLeaf.ChequeBookId,
    ChequeLeaf.OrganizationId,
    ChequeLeaf.ZohoContactId,
    ChequeLeaf.ZohoPaymentId,
    ChequeLeaf.PayeeName,
	ChequeLeaf.ChequeNumber,
	ChequeLeaf.ChequeDate,
	ChequeLeaf.Amount,
	ChequeLeaf.Description,
    ChequeLeaf.eStatus,
    ChequeLeaf.eChequeStatus,

    ChequeSetting.SettingName,

    CASE
        WHEN ChequeLeaf.eChequeStatus = 1 THEN 'Pending'
        WHEN ChequeLeaf.eChequeStatus = 2 THEN 'Issued'
        WHEN ChequeLeaf.eChequeStatus = 3 THEN 'Deposited'
        WHEN ChequeLeaf.eChequeStatus = 4 THEN 'Cleared'
        WHEN ChequeLeaf.eChequeStatus = 5 THEN 'Bounced'
        WHEN ChequeLeaf.eChequeStatus = 6 THEN 'Canceled'
        ELSE 'Pending'
        END AS ChequeStatus

INTO #SM

From ChequeLeaf
    INNER Join ChequeBook On ChequeBook.ChequeBookId = ChequeLeaf.ChequeBookId
    INNER Join ChequeSetting On ChequeSetting.ChequeSettingId = ChequeBook.ChequeSettingId

Where
    (@ChequeLeafId         IS NULL OR ChequeLeaf.ChequeLeafId    = @ChequeLeafId)
AND (@ChequeSettingId      IS NULL OR ChequeSetting.ChequeSettingId    = @ChequeSettingId)
AND(@ChequeBookId          IS NULL OR ChequeBook.ChequeBookId       = @ChequeBookId)

AND(@ContactId             IS NULL OR ChequeLeaf.ContactId          = @ContactId)
AND(@ZohoContactId         IS NULL OR ChequeLeaf.ZohoContactId      = @ZohoContactId)
AND(@ZohoBillId            IS NULL OR ChequeLeaf.ZohoBillId         = @ZohoBillId)
AND(@OrganizationId        IS NULL OR ChequeLeaf.OrganizationId     = @OrganizationId)
AND(@PayeeName             IS NULL OR ChequeLeaf.PayeeName         LIKE '%' + @PayeeName + '%')
AND(@ChequeNumber          IS NULL OR ChequeLeaf.ChequeNumber       = @ChequeNumber)
AND(@FromChequeNumber      IS NULL OR ChequeLeaf.ChequeNumber       >= @FromChequeNumber)
AND(@ToChequeNumber        IS NULL OR ChequeLeaf.ChequeNumber       <= @ToChequeNumber)
AND(@ChequeDate            IS NULL OR ChequeLeaf.ChequeDate         = @ChequeDate)
AND(@Amount                IS NULL OR ChequeLeaf.Amount             = @Amount)

AND(@Description           IS NULL OR ChequeLeaf.Description       LIKE '%' + @Description + '%')
AND(@MasterSearch          IS NULL OR ChequeLeaf.PayeeName         LIKE '%' + @MasterSearch + '%'
                                   OR ChequeLeaf.Description       LIKE '%' + @MasterSearch + '%')

AND(@eStatus               IS NULL OR ChequeLeaf.eStatus            = @eStatus)
AND(@eChequeStatus         IS NULL OR ChequeLeaf.eChequeStatus      = @eChequeStatus)
AND(@eChequeStatusNot      IS NULL OR ChequeLeaf.eChequeStatus      <> @eChequeStatusNot)
AND(@eStatusNot            IS NULL OR ChequeLeaf.eStatus            <> @eStatusNot)
AND(@FromChequeDate        IS NULL OR ChequeLeaf.ChequeDate         >= @FromChequeDate)
AND(@ToChequeDate          IS NULL OR ChequeLeaf.ChequeDate         <= @ToChequeDate)

ORDER BY ChequeLeaf.eStatus, ChequeLeaf.ChequeNumber

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }

        #endregion ChequeLeaf
    }
}
