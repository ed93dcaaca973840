/*
 * Builds SQL text for reading request-for-quotation data. The data covered is the RFQ list with
 * per-RFQ counts and a derived status, vendor lines, item-group parameters and their stored
 * values, an item-by-vendor comparison, item custom fields, and rows for creating purchase orders.
 * Each method only returns a string, and the caller must bind every @ parameter the text names.
 * Each condition has the form "@X IS NULL OR ...", so passing NULL for a parameter drops that
 * filter. Methods whose filters read a # table put the text from GetINQuery with the matching name
 * ahead of the body, because the body reads that table but never creates it.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_RFQ()
        {
            // RFQStatus takes the first CASE branch that holds. With 3 items, 3 accepted vendor
            // lines give 6 and 1 gives 5. With none accepted, vendor lines that are all refused
            // give 7, all rated above zero give 4, some rated give 3, none rated give 2, and no
            // vendor lines give 1. An RFQ with no items also reaches 6, since 0 <= 0. Both item
            // lists join one "GroupName## **rate (dd-mm-yyyy) ## " piece per accepted vendor line
            // through FOR XML PATH, and STUFF with length 0 removes nothing. SalesItemList adds
            // ProfitPerc, so rate 200 with 15 gives 200 + 3000/100 = 230.
            return GetINQuery("OrganizationIdIn") + @"
--qry_RFQ

SELECT ROW_NUMBER() OVER (ORDER BY ZohoRFQ.eStatus, ZohoRFQ.RFQId DESC) as RowIndex,

	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,
	ZohoRFQ.eStatus,
	ZohoRFQ.RequestMailTemplateId,
	ZohoRFQ.SubmittedMailTemplateId,
	ZohoRFQ.ApprovedMailTemplateId,
	ZohoRFQ.eModule,
	ZohoRFQ.ModuleId,

    (SELECT COUNT(1) FROM ZohoRFQItem WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId) as TotalItem, 
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId) as TotalVendor,
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eAccepted = 1) as TotalAcceptedVendor,
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.VendorRate > 0) as TotalRateedVendor,
    (SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 1) as TotalRefusedVendor,

    (SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND (ZohoRFQItemVendor.eVendorResponse IS NULL OR ZohoRFQItemVendor.eVendorResponse = 0)) as PendingResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 1) as RefusedResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 2) as AcceptedResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 3) as AttemptLaterResponse,

	stuff((SELECT ISNULL(ZohoItemGroup.GroupName,'') 
			+ '## **' +  CONVERT(VARCHAR, ZohoRFQItemVendor.VendorRate) 
			+ IIF(ZohoRFQItem.DeliveryDate IS NULL,'',' ('+ CONVERT(Varchar,ZohoRFQItem.DeliveryDate,105) +')')
			+ ' ## '
	FROM ZohoRFQItem 
			INNER JOIN ZohoRFQItemVendor ON ZohoRFQItemVendor.RFQItemId = ZohoRFQItem.RFQItemId
            INNER JOIN ZohoItemGroup ON ZohoItemGroup.ItemGroupId = ZohoRFQItem.ItemGroupId
		WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eAccepted = 1
	FOR XML PATH('')), 1, 0, '') AS PurchaseItemList,

    stuff((SELECT ISNULL(ZohoItemGroup.GroupName,'')
			+ '## **' +  CONVERT(VARCHAR, ((ZohoRFQItemVendor.VendorRate) + ((ZohoRFQItemVendor.VendorRate * ZohoItemGroup.ProfitPerc) / 100))) 
			+ IIF(ZohoRFQItem.DeliveryDate IS NULL,'',' ('+ CONVERT(Varchar,ZohoRFQItem.DeliveryDate,105) +')')
			+ ' ## '
	FROM ZohoRFQItem 
            INNER JOIN ZohoRFQItemVendor ON ZohoRFQItemVendor.RFQItemId = ZohoRFQItem.RFQItemId 
            INNER JOIN ZohoItemGroup ON ZohoItemGroup.ItemGroupId = ZohoRFQItem.ItemGroupId
        WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eAccepted = 1
	FOR XML PATH('')), 1, 0, '') AS SalesItemList,

	Client.ClientId,
	Client.ClientName,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From ZohoRFQ
    LEFT JOIN Client ON Client.ClientId = ZohoRFQ.ClientId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoRFQ.OrganizationId)
      
WHERE
	(@RFQId	            IS NULL OR ZohoRFQ.RFQId = @RFQId)
AND	(@ClientId	        IS NULL OR Client.ClientId = @ClientId)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND (@OrganizationIdIn  IS NULL OR ZohoOrganization.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))
AND	(@RFQNumber     	IS NULL OR ZohoRFQ.RFQNumber = @RFQNumber)

AND (@FromDate          IS NULL OR ZohoRFQ.RFQDate   >= @FromDate)
AND (@ToDate		    IS NULL OR ZohoRFQ.RFQDate   <= @ToDate)

AND	(@eModule     	    IS NULL OR ZohoRFQ.eModule  = @eModule)
AND	(@ModuleId     	    IS NULL OR ZohoRFQ.ModuleId = @ModuleId)

AND	(@MasterSearch		IS NULL OR ZohoRFQ.SalesNote LIKE '%' + @MasterSearch +'%'
                                OR ZohoRFQ.PurchaseNote LIKE '%' + @MasterSearch +'%'
								OR ((SELECT COUNT(1) FROM ZohoRFQItem WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND
										(ZohoRFQItem.ItemPartNo				LIKE  '%' + @MasterSearch +'%'
									  OR ZohoRFQItem.ItemDescription		LIKE  '%' + @MasterSearch +'%'
									  OR ZohoRFQItem.ItemMake				LIKE  '%' + @MasterSearch +'%'
									  OR ZohoRFQItem.ItemModelNo			LIKE  '%' + @MasterSearch +'%'
									  OR ZohoRFQItem.ItemAdditionalDetails	LIKE  '%' + @MasterSearch +'%')) > 0))

AND (@eStatus 	 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)

AND (@eVendorResponse IS NULL 
	 OR ((SELECT COUNT(1) FROM ZohoRFQItemVendor
				INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
				WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = @eVendorResponse) > 0))

Group By

    ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,
	ZohoRFQ.eStatus,
	ZohoRFQ.RequestMailTemplateId,
	ZohoRFQ.SubmittedMailTemplateId,
	ZohoRFQ.ApprovedMailTemplateId,
	ZohoRFQ.eModule,
	ZohoRFQ.ModuleId,

	Client.ClientId,
	Client.ClientName,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

ORDER BY ZohoRFQ.eStatus, ZohoRFQ.RFQId DESC

SELECT 
	#SM.*,

    CASE WHEN #SM.TotalItem <= #SM.TotalAcceptedVendor THEN 6
	     WHEN #SM.TotalAcceptedVendor > 0 THEN 5 
		 WHEN (#SM.TotalVendor > 0 AND #SM.TotalRefusedVendor = #SM.TotalVendor) THEN 7
	     WHEN (#SM.TotalVendor > 0 AND #SM.TotalRateedVendor = #SM.TotalVendor) THEN 4
	     WHEN #SM.TotalRateedVendor > 0 THEN 3
	     WHEN #SM.TotalVendor > 0 THEN 2
		 Else 1 END As RFQStatus,

	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }

        /// <summary>
        /// Returns one row per vendor line with its item, RFQ and organization fields. Rows can be
        /// narrowed by vendor line, contact, item, RFQ, the #RFQIdIn list, organization or RFQ
        /// status.
        /// </summary>
        public static string qry_RFQItemVendor()
        {
            // GROUP BY lists every selected column and there is no aggregate, so it only folds
            // rows that are identical in all of them. The organization is a LEFT JOIN, yet setting
            // @OrganizationId keeps only rows whose organization matched, because a NULL column
            // never equals the parameter.
            return GetINQuery("RFQIdIn") + @"
SELECT
	IV.RFQItemVendorId,
	IV.ZohoContactId,
	IV.VendorRate,
	IV.eVendorResponse,
	IV.DeliveryDay,
	IV.Note,
	IV.eAccepted,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.Quantity,
	Item.DeliveryDate,
	Item.ItemPartNo,
	Item.ItemDescription,
	Item.ItemMake,
	Item.ItemModelNo,
	Item.ItemAdditionalDetails,

	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,
	ZohoRFQ.ClientId,
	ZohoRFQ.TermsAndCondition,
	ZohoRFQ.RequestMailTemplateId,
	ZohoRFQ.SubmittedMailTemplateId,
	ZohoRFQ.ApprovedMailTemplateId,
	ZohoRFQ.eModule,
	ZohoRFQ.ModuleId,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

FROM ZohoRFQItemVendor IV
	INNER JOIN ZohoRFQItem Item ON Item.RFQItemId = IV.RFQItemId
	INNER JOIN ZohoRFQ ON ZohoRFQ.RFQId = Item.RFQId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoRFQ.OrganizationId)
      
WHERE
	(@RFQItemVendorId	IS NULL OR IV.RFQItemVendorId = @RFQItemVendorId)
AND	(@ZohoContactId		IS NULL OR IV.ZohoContactId = @ZohoContactId)
AND	(@RFQItemId	        IS NULL OR Item.RFQItemId = @RFQItemId)
AND	(@RFQId	            IS NULL OR ZohoRFQ.RFQId = @RFQId)
AND (@RFQIdIn           IS NULL OR ZohoRFQ.RFQId IN(SELECT #RFQIdIn.Id FROM #RFQIdIn))
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)

AND (@eStatus 	 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)

GROUP BY
	IV.RFQItemVendorId,
	IV.ZohoContactId,
	IV.VendorRate,
	IV.eVendorResponse,
	IV.DeliveryDay,
	IV.Note,
	IV.eAccepted,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.Quantity,
	Item.DeliveryDate,
	Item.ItemPartNo,
	Item.ItemDescription,
	Item.ItemMake,
	Item.ItemModelNo,
	Item.ItemAdditionalDetails,

	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,
	ZohoRFQ.ClientId,
	ZohoRFQ.TermsAndCondition,
	ZohoRFQ.RequestMailTemplateId,
	ZohoRFQ.SubmittedMailTemplateId,
	ZohoRFQ.ApprovedMailTemplateId,
	ZohoRFQ.eModule,
	ZohoRFQ.ModuleId,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName
";
        }

        /// <summary>
        /// Returns the highest RFQNumber, optionally within one organization and excluding one
        /// status.
        /// </summary>
        public static string qry_MaxRFQNumber()
        {
            // MAX over no matching rows still yields one row, with RFQNumber NULL. An organization
            // with no RFQs yet therefore reads back NULL, not an empty result, and the caller has
            // to handle that value.
            return @"
--qry_MaxRFQNumber
Select 
    Max(ZohoRFQ.RFQNumber) as RFQNumber
From ZohoRFQ
Where 
    (@OrganizationId IS NULL OR ZohoRFQ.OrganizationId = @OrganizationId)
AND (@eStatusNot     IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)
";
        }

        /// <summary>
        /// Lists the parameters defined for each item group against every vendor line on an RFQ
        /// item of that group, together with the value that vendor line has stored, if any.
        /// </summary>
        public static string qry_ItemCategoryPara()
        {
            // The value table is LEFT JOINed on both the parameter and the vendor line, so a
            // parameter with no value for that line still appears with NULL ItemParaValueId and
            // ParaValue. If each pair has at most one value, 4 parameters and 2 vendor lines give
            // 8 rows. Here @eStatus and @eStatusNot test the parameter's status, not the RFQ's.
            return @"
SELECT
	ICP.ItemCategoryParaId,
	ICP.ItemGroupId,
	ICP.ParaName,
	ICP.SerialNo,
    ICP.eFieldDataType,
    ICP.Placeholder,
    ICP.UnitName,
    ICP.DropDownFieldPara,

	IPV.ItemParaValueId,
	IPV.ParaValue,

	IV.RFQItemVendorId

FROM ZohoItemCategoryPara ICP
	INNER JOIN ZohoRFQItem Item ON Item.ItemGroupId = ICP.ItemGroupId
	INNER JOIN ZohoRFQItemVendor IV ON IV.RFQItemId = Item.RFQItemId

	LEFT JOIN ZohoItemParaValue IPV ON IPV.ItemCategoryParaId = ICP.ItemCategoryParaId AND IPV.RFQItemVendorId = IV.RFQItemVendorId
      
WHERE
	(@RFQId	            IS NULL OR Item.RFQId = @RFQId)
AND	(@ZohoContactId	    IS NULL OR IV.ZohoContactId = @ZohoContactId)

AND (@eStatus 	 IS NULL OR ICP.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ICP.eStatus <> @eStatusNot)
";
        }

        /// <summary>
        /// Returns one row per RFQ item, vendor line and active parameter of the item's group, with
        /// the vendor contact's name and the stored parameter value.
        /// </summary>
        public static string qry_Compare_Item_VendorWise()
        {
            // Only parameters with eStatus 1 join, and that test sits in the ON clause rather than
            // the WHERE. An item whose group has no such parameter therefore still yields one row
            // per vendor line, with NULL parameter columns. A missing contact leaves ContactName
            // NULL instead of dropping the row. Items with no vendor line, or whose ItemGroupId
            // matches no ZohoItemGroup row, are left out by the inner joins.
            return @"
SELECT
	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,

	Item.RFQItemId,
	Item.Quantity,
	Item.DeliveryDate,
	Item.ItemPartNo,
	Item.ItemDescription,
	Item.ItemMake,
	Item.ItemModelNo,
	Item.ItemAdditionalDetails,

	ItemGroup.ItemGroupId,
	ItemGroup.GroupName,

	IV.RFQItemVendorId,
	IV.VendorRate,
	IV.eVendorResponse,
	IV.DeliveryDay,
	IV.Note,
	IV.eAccepted,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName,

	ZC.ZohoContactId,
	ZC.ContactName,

	ICP.ItemCategoryParaId,
	ICP.ParaName,
	ICP.SerialNo,
	ICP.eFieldDataType,
	ICP.Placeholder,
	ICP.UnitName,
	ICP.DropDownFieldPara,

	IPV.ItemParaValueId,
	IPV.ParaValue

FROM ZohoRFQ
	INNER JOIN ZohoRFQItem Item ON Item.RFQId = ZohoRFQ.RFQId
	INNER JOIN ZohoItemGroup ItemGroup ON ItemGroup.ItemGroupId = Item.ItemGroupId
	INNER JOIN ZohoRFQItemVendor IV ON IV.RFQItemId = Item.RFQItemId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoRFQ.OrganizationId)
    LEFT JOIN ZohoContact ZC ON ZC.ZohoContactId = IV.ZohoContactId

	LEFT JOIN ZohoItemCategoryPara ICP ON ICP.ItemGroupId = ItemGroup.ItemGroupId AND ICP.eStatus = 1
	LEFT JOIN ZohoItemParaValue IPV ON IPV.ItemCategoryParaId = ICP.ItemCategoryParaId AND IPV.RFQItemVendorId = IV.RFQItemVendorId
      
WHERE
	(@RFQId	            IS NULL OR ZohoRFQ.RFQId = @RFQId)
AND	(@RFQItemId	        IS NULL OR Item.RFQItemId = @RFQItemId)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@eAccepted	        IS NULL OR IV.eAccepted = @eAccepted)

AND (@eStatus 	 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)
";
        }

        /// <summary>
        /// Returns stored custom field values for RFQ items, each with its field definition, item
        /// and RFQ header. Rows can be narrowed by value, field, organization, item, RFQ or the
        /// #RFQIdIn list.
        /// </summary>
        public static string qry_RFQItemCF()
        {
            // @eStatus and @eStatusNot are each tested against both the custom field and the RFQ,
            // so @eStatus 1 keeps a value only when both have eStatus 1. The organization filter
            // reads the field's OrganizationId, not the RFQ's. ZohoRFQItemCF drives the inner
            // joins, so items with no stored values produce no rows.
            return GetINQuery("RFQIdIn") + @"
SELECT
	IC.ZohoRFQItemCFId,
	IC.Value,

	CF.ZohoCustomFieldId,
	CF.OrganizationId,
	CF.eModule,
	CF.eFieldDataType,
	CF.Name,
	CF.SerialNo,
	CF.ZBCFId,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.Quantity,
	Item.DeliveryDate,

	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote

FROM ZohoRFQItemCF IC
	INNER JOIN ZohoRFQItem Item ON Item.RFQItemId = IC.RFQItemId
	INNER JOIN ZohoCustomField CF ON CF.ZohoCustomFieldId = IC.ZohoCustomFieldId
	INNER JOIN ZohoRFQ ON ZohoRFQ.RFQId = Item.RFQId
      
WHERE
	(@ZohoRFQItemCFId	IS NULL OR IC.ZohoRFQItemCFId	= @ZohoRFQItemCFId)
AND	(@ZohoCustomFieldId	IS NULL OR CF.ZohoCustomFieldId = @ZohoCustomFieldId)
AND	(@OrganizationId	IS NULL OR CF.OrganizationId	= @OrganizationId)
AND	(@RFQItemId	        IS NULL OR Item.RFQItemId		= @RFQItemId)
AND	(@RFQId	            IS NULL OR ZohoRFQ.RFQId		= @RFQId)
AND (@RFQIdIn           IS NULL OR ZohoRFQ.RFQId IN(SELECT #RFQIdIn.Id FROM #RFQIdIn))

AND (@eStatus 	 IS NULL OR CF.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR CF.eStatus <> @eStatusNot)

AND (@eStatus 	 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)

GROUP BY
	IC.ZohoRFQItemCFId,
	IC.Value,

	CF.ZohoCustomFieldId,
	CF.OrganizationId,
	CF.eModule,
	CF.eFieldDataType,
	CF.Name,
	CF.SerialNo,
	CF.ZBCFId,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.Quantity,
	Item.DeliveryDate,

	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote
";
        }

        /// <summary>
        /// Gathers, per RFQ item, each vendor line and each custom field value on that item. Rows
        /// can be narrowed by RFQ, item, the #RFQItemIdIn list, acceptance and the item's
        /// ePOStatus.
        /// </summary>
        public static string qry_RFQDetail_For_CreatePO()
        {
            // The custom field join carries CF.eStatus = 1 in its ON clause. A value whose field
            // has another status keeps its IC columns but gets NULL field columns, rather than
            // being dropped. With 2 vendor lines and 3 values on one item the joins yield 6 rows,
            // one per pair. An item with no values gives one row per vendor line, with NULL custom
            // field columns. No organization filter applies here.
            return GetINQuery("RFQItemIdIn") + @"
SELECT
	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.ZohoItemId,
	Item.Quantity,
	Item.DeliveryDate,
	Item.ePOStatus,

	IV.RFQItemVendorId,
	IV.ZohoContactId,
	IV.VendorRate,
	IV.DeliveryDay,
	IV.Note,
	IV.eVendorResponse,
	IV.eAccepted,

	CF.ZohoCustomFieldId,
	CF.eModule,
	CF.eFieldDataType,
	CF.Name,
	CF.SerialNo,
	CF.ZBCFId,

	IC.ZohoRFQItemCFId,
	IC.Value

FROM ZohoRFQ
	INNER JOIN ZohoRFQItem Item ON Item.RFQId = ZohoRFQ.RFQId
	INNER JOIN ZohoRFQItemVendor IV ON IV.RFQItemId = Item.RFQItemId
      
	LEFT JOIN ZohoRFQItemCF IC ON IC.RFQItemId = Item.RFQItemId
	LEFT JOIN ZohoCustomField CF ON CF.ZohoCustomFieldId = IC.ZohoCustomFieldId AND CF.eStatus = 1

WHERE
	(@RFQId		    IS NULL OR ZohoRFQ.RFQId	= @RFQId)
AND	(@RFQItemId     IS NULL OR Item.RFQItemId	= @RFQItemId)
AND (@RFQItemIdIn   IS NULL OR Item.RFQItemId IN(SELECT #RFQItemIdIn.Id FROM #RFQItemIdIn))
AND	(@eAccepted     IS NULL OR IV.eAccepted	    = @eAccepted)
AND	(@ePOStatus     IS NULL OR Item.ePOStatus	= @ePOStatus)

GROUP BY
	ZohoRFQ.RFQId,
	ZohoRFQ.RFQNumber,
	ZohoRFQ.RFQDate,
	ZohoRFQ.SalesNote,
	ZohoRFQ.PurchaseNote,

	Item.RFQItemId,
	Item.ItemGroupId,
	Item.ZohoItemId,
	Item.Quantity,
	Item.DeliveryDate,
	Item.ePOStatus,

	IV.RFQItemVendorId,
	IV.ZohoContactId,
	IV.VendorRate,
	IV.DeliveryDay,
	IV.Note,
	IV.eVendorResponse,
	IV.eAccepted,

	CF.ZohoCustomFieldId,
	CF.eModule,
	CF.eFieldDataType,
	CF.Name,
	CF.SerialNo,
	CF.ZBCFId,

	IC.ZohoRFQItemCFId,
	IC.Value
";
        }
    }
}
