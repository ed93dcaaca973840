/*
 * Holds SQL Server query text for QC report rows, columns and paragraphs, document numbering,
 * approval logs, contacts, items, organisations, and inward goods with their returns. Each method
 * returns one T-SQL batch as a string, and the caller must supply every @parameter it names. Most
 * filters take the form (@X IS NULL OR column = @X), so a null parameter switches that filter off.
 * Methods that prepend GetINQuery output read a #NameIn temp table with an Id column, so that text
 * has to run first in the same batch. List queries number rows with ROW_NUMBER into #SM and then
 * page them with @FromRow and @ToRow.
 */
using System;
using System.Linq;
using System.Web;

namespace ZALDENO
{
    public partial class Queries
    {
        public static String qry_QCRow()
        {
            return @"
--qry_QCRow

Select

QCRow.QCRowId,
QCRow.RowName,

QCHeader.QCHeaderId,
QCReport.QCReportId

From QCRow
    INNER JOIN QCHeader ON QCHeader.QCHeaderId = QCRow.QCHeaderId      
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
        
WHERE
	(@QCReportId		IS NULL OR QCReport.QCReportId = @QCReportId)
AND	(@QCHeaderId		IS NULL OR QCHeader.QCHeaderId = @QCHeaderId)
AND	(@QCRowId			IS NULL OR QCRow.QCRowId	   = @QCRowId)

AND	(@MasterSearch IS NULL OR QCRow.RowName LIKE '%' + @MasterSearch +'%')
";
        }

        /// <summary>
        /// Reaches the header and report through QCColumnHeader rather than straight from the
        /// column, so a column needs a valid column header to be listed. The item join is a LEFT
        /// JOIN, so ItemName is null when LineItemId is null or matches no item, and the column row
        /// is still returned.
        /// </summary>
        public static String qry_QCColumn()
        {
            // @ModuleIdIn only acts as a switch here. The values compared come from
            // #ModuleIdIn.Id, which the prepended GetINQuery text must provide before this SELECT
            // runs. Setting both @ModuleId and @ModuleIdIn means a column has to pass both
            // filters.
            return GetINQuery("ModuleIdIn") + @"
--qry_QCColumn

Select
QCColumn.QCColumnId,
QCColumn.QCRowId,
QCColumn.ColumnName,
QCColumn.ModuleId,
QCColumn.LineItemId,
QCColumn.eModule,

ZohoItem.ItemName,

QCColumnHeader.QCColumnHeaderId,
QCHeader.QCHeaderId,
QCReport.QCReportId

From QCColumn
    INNER JOIN QCColumnHeader ON QCColumnHeader.QCColumnHeaderId = QCColumn.QCColumnHeaderId      
    INNER JOIN QCHeader ON QCHeader.QCHeaderId = QCColumnHeader.QCHeaderId      
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
    LEFT JOIN  ZohoItem ON ZohoItem.ZohoItemId = QCColumn.LineItemId
        
WHERE
	(@QCReportId		IS NULL OR QCReport.QCReportId = @QCReportId)
AND	(@QCColumnHeaderId  IS NULL OR QCColumnHeader.QCColumnHeaderId = @QCColumnHeaderId)
AND	(@QCHeaderId		IS NULL OR QCHeader.QCHeaderId	   = @QCHeaderId)
AND	(@QCColumnId		IS NULL OR QCColumn.QCColumnId	   = @QCColumnId)
AND	(@eModule			IS NULL OR QCColumn.eModule	       = @eModule)
AND	(@ModuleId			IS NULL OR QCColumn.ModuleId	   = @ModuleId)
AND (@ModuleIdIn        IS NULL OR QCColumn.ModuleId IN(SELECT #ModuleIdIn.Id FROM #ModuleIdIn))
AND	(@LineItemId		IS NULL OR QCColumn.LineItemId	   = @LineItemId)

AND	(@MasterSearch IS NULL OR QCColumn.ColumnName LIKE '%' + @MasterSearch +'%')
";
        }

        public static String qry_QCParagraph()
        {
            return GetINQuery("ModuleIdIn") + @"
--qry_QCParagraph
SELECT
QCParagraph.QCParagraphId,
QCParagraph.ModuleId,
QCParagraph.ParagraphValue,
QCParagraph.LineItemId,
QCParagraph.eModule,

ZohoItem.ItemName,

QCHeader.QCHeaderId,
QCReport.QCReportId

From QCParagraph   
    INNER JOIN QCHeader ON QCHeader.QCHeaderId = QCParagraph.QCHeaderId      
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
    LEFT JOIN  ZohoItem ON ZohoItem.ZohoItemId = QCParagraph.LineItemId
        
WHERE
	(@QCReportId		IS NULL OR QCReport.QCReportId			= @QCReportId)
AND	(@QCHeaderId		IS NULL OR QCHeader.QCHeaderId			= @QCHeaderId)
AND	(@HeaderSrNo		IS NULL OR QCHeader.HeaderSrNo			= @HeaderSrNo)
AND	(@QCParagraphId		IS NULL OR QCParagraph.QCParagraphId	= @QCParagraphId)
AND	(@eModule			IS NULL OR QCParagraph.eModule			= @eModule)
AND	(@ModuleId			IS NULL OR QCParagraph.ModuleId			= @ModuleId)
AND (@ModuleIdIn        IS NULL OR QCParagraph.ModuleId IN(SELECT #ModuleIdIn.Id FROM #ModuleIdIn))
AND	(@LineItemId		IS NULL OR QCParagraph.LineItemId		= @LineItemId)
AND	(@OrganizationId    IS NULL OR QCReport.OrganizationId		= @OrganizationId)
";
        }
        /// <summary>
        /// Uses the same joins, filters and parameters as qry_QCParagraph but leaves ParagraphValue
        /// out of the select list, so callers get every other paragraph column without that text. A
        /// filter changed in one of the two queries has to be changed in the other for them to keep
        /// selecting the same rows.
        /// </summary>
        public static String qry_QCParagraph_Without_ParagraphValue()
        {
            return GetINQuery("ModuleIdIn") + @"
--qry_QCParagraph
SELECT
QCParagraph.QCParagraphId,
QCParagraph.ModuleId,
--QCParagraph.ParagraphValue,
QCParagraph.LineItemId,
QCParagraph.eModule,

ZohoItem.ItemName,

QCHeader.QCHeaderId,
QCReport.QCReportId

From QCParagraph   
    INNER JOIN QCHeader ON QCHeader.QCHeaderId = QCParagraph.QCHeaderId      
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
    LEFT JOIN  ZohoItem ON ZohoItem.ZohoItemId = QCParagraph.LineItemId
        
WHERE
	(@QCReportId		IS NULL OR QCReport.QCReportId			= @QCReportId)
AND	(@QCHeaderId		IS NULL OR QCHeader.QCHeaderId			= @QCHeaderId)
AND	(@HeaderSrNo		IS NULL OR QCHeader.HeaderSrNo			= @HeaderSrNo)
AND	(@QCParagraphId		IS NULL OR QCParagraph.QCParagraphId	= @QCParagraphId)
AND	(@eModule			IS NULL OR QCParagraph.eModule			= @eModule)
AND	(@ModuleId			IS NULL OR QCParagraph.ModuleId			= @ModuleId)
AND (@ModuleIdIn        IS NULL OR QCParagraph.ModuleId IN(SELECT #ModuleIdIn.Id FROM #ModuleIdIn))
AND	(@LineItemId		IS NULL OR QCParagraph.LineItemId		= @LineItemId)
AND	(@OrganizationId    IS NULL OR QCReport.OrganizationId		= @OrganizationId)
";
        }
        public static String qry_Get_Max_QCDocumentNo()
        {
            // NewNumber keeps the width of the stored Number. STR right-aligns the incremented
            // value in LEN(Number) characters, and REPLACE turns the leading spaces into zeros.
            // For example, '0042' becomes 42, then 43, then '  43', then '0043'. Number must
            // convert to int, or CONVERT raises an error for the whole query.
            string result = @"
declare @MaxPrefix varchar(50)
select @MaxPrefix = MAX(Prefix) FROM QCDocumentNo where OrganizationId = @OrganizationId and eModule=@eModule

SELECT top 1
	QCDocumentNo.Number,
	QCDocumentNo.Prefix,
	QCDocumentNo.Suffix,
	REPLACE(STR(CONVERT(int, ISNULL(QCDocumentNo.Number,0)) + 1, LEN(ISNULL(QCDocumentNo.Number,0))), SPACE(1), '0') as 'NewNumber'
From QCDocumentNo
Where 
	(@OrganizationId	IS NULL OR QCDocumentNo.OrganizationId = @OrganizationId)
AND	(@eModule			IS NULL OR QCDocumentNo.eModule	= @eModule)
AND (CONVERT(int, QCDocumentNo.Number) = (SELECT MAX(CONVERT(int, D.Number)) from QCDocumentNo D
	WHERE (@OrganizationId IS NULL OR D.OrganizationId = @OrganizationId)
	AND (@eModule IS NULL OR D.eModule = @eModule)
	AND (isnull(@MaxPrefix,'')='' OR D.Prefix=@MaxPrefix)))
AND (isnull(@MaxPrefix,'')='' OR QCDocumentNo.Prefix=@MaxPrefix)
ORDER BY QCDocumentNo.Number DESC
";
            return result;
        }
        
        /// <summary>
        /// Lists approval log entries for a feature and module record, newest first by LogTime. The
        /// client join is a LEFT JOIN, so entries with no ClientId, or an unknown one, still appear
        /// with ClientName null.
        /// </summary>
        public static String qry_QCReport_ApprovalLog()
        {
            return @"
SELECT 
	ApprovalLog.ApprovalLogId,
	ApprovalLog.OrganizationId,
	ApprovalLog.eFeature,
	ApprovalLog.FeatureId,
	ApprovalLog.eModule,
	ApprovalLog.ModuleId,
	ApprovalLog.Note,
	ApprovalLog.eZApprovalStatus,
	ApprovalLog.LogTime,
	ApprovalLog.ClientId,

	Client.ClientName

From ApprovalLog
	LEFT JOIN Client ON Client.ClientId = ApprovalLog.ClientId 
Where 
	(@OrganizationId	IS NULL OR ApprovalLog.OrganizationId	= @OrganizationId)
AND	(@eFeature			IS NULL OR ApprovalLog.eFeature			= @eFeature)
AND	(@FeatureId			IS NULL OR ApprovalLog.FeatureId		= @FeatureId)
AND	(@eModule			IS NULL OR ApprovalLog.eModule			= @eModule)
AND	(@ModuleId			IS NULL OR ApprovalLog.ModuleId			= @ModuleId)
ORDER BY ApprovalLog.LogTime DESC
";
        }

        public static string qry_ZohoContact()
        {
            // Two temp tables are prepended, one for each IN filter. @MasterSearch matches
            // ContactName, BankAccountName, MobileNo or PhoneNo. @eStatus and @eStatusNot can be
            // combined to require one status and exclude another. The ORDER BY on the INTO does
            // not fix the order in which rows are read back; RowIndex carries that order.
            return GetINQuery("ContactIdIn") + GetINQuery("ZohoContactIdIn") + @"
--qry_ZohoContact

SELECT ROW_NUMBER() OVER (ORDER BY ZohoContact.eStatus, ZohoContact.ContactName) as RowIndex,
	ZohoContact.ContactId,
	ZohoContact.OrganizationId,
	ZohoContact.ContactName,
	ZohoContact.BankAccountName,
	ZohoContact.MobileNo,
	ZohoContact.PhoneNo,
	ZohoContact.Email,
	ZohoContact.GSTNo,
	ZohoContact.Address,
	ZohoContact.City,
	ZohoContact.State,
	ZohoContact.Country,
	ZohoContact.Pincode,
	ZohoContact.eContactType,
	ZohoContact.ZohoContactId,
	ZohoContact.eStatus,

    Client.ClientId,
    Client.ClientName

INTO #SM
From ZohoContact
    LEFT JOIN Client ON Client.ClientId = ZohoContact.ClientId      
        
WHERE
	(@ContactId	    IS NULL OR ZohoContact.ContactId = @ContactId)
AND (@ContactIdIn   IS NULL OR ZohoContact.ContactId IN(SELECT #ContactIdIn.Id FROM #ContactIdIn))
AND	(@eContactType  IS NULL OR ZohoContact.eContactType = @eContactType)
AND	(@OrganizationId IS NULL OR ZohoContact.OrganizationId = @OrganizationId)

AND	(@ZohoContactId   IS NULL OR ZohoContact.ZohoContactId = @ZohoContactId)
AND (@ZohoContactIdIn IS NULL OR ZohoContact.ZohoContactId IN(SELECT #ZohoContactIdIn.Id FROM #ZohoContactIdIn))

AND	(@ClientId      IS NULL OR Client.ClientId = @ClientId)

AND	(@MasterSearch	IS NULL OR ZohoContact.ContactName		LIKE '%' + @MasterSearch +'%'
							OR ZohoContact.BankAccountName	LIKE '%' + @MasterSearch +'%'
							OR ZohoContact.MobileNo			LIKE '%' + @MasterSearch +'%'
							OR ZohoContact.PhoneNo			LIKE '%' + @MasterSearch +'%')

AND (@eStatus 		IS NULL OR ZohoContact.eStatus = @eStatus)
AND (@eStatusNot 	IS NULL OR ZohoContact.eStatus <> @eStatusNot)

ORDER BY ZohoContact.eStatus, ZohoContact.ContactName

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
        /// Lists items with optional client, organisation and status filters. The client join is a
        /// LEFT JOIN, so items without a matching client are kept. Unlike the contact query, it has
        /// no paging and no search term.
        /// </summary>
        public static string qry_ZohoItem()
        {
            return GetINQuery("ItemIdIn") + @"
--qry_ZohoItem

Select

	ZohoItem.ItemId,
	ZohoItem.OrganizationId,
	ZohoItem.ClientId,
	ZohoItem.ItemName,
	ZohoItem.SKU,
	ZohoItem.ZohoItemId,
	ZohoItem.eStatus,

    Client.ClientId,
    Client.ClientName

From ZohoItem
    LEFT JOIN Client ON Client.ClientId = ZohoItem.ClientId      
        
WHERE
	(@ItemId	IS NULL OR ZohoItem.ItemId = @ItemId)
AND	(@ClientId	IS NULL OR Client.ClientId = @ClientId)
AND (@ItemIdIn  IS NULL OR ZohoItem.ItemId IN(SELECT #ItemIdIn.Id FROM #ItemIdIn))
AND	(@OrganizationId IS NULL OR ZohoItem.OrganizationId = @OrganizationId)

AND (@eStatus 	 IS NULL OR ZohoItem.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoItem.eStatus <> @eStatusNot)
";
        }
        /// <summary>
        /// Builds the organisation query from three pieces: the fixed columns, the FullAddress()
        /// text at the end of the select list, and the AddressJoin() text keyed on OrgAddressId.
        /// Client.ClientName is followed by a comma and From comes straight after the FullAddress
        /// text, so that text has to supply the last select expression with no trailing comma. The
        /// AddressJoin text sits right before WHERE, so it has to end in a complete join clause.
        /// </summary>
        public static string qry_ZohoOrganization()
        {
            return @"
--qry_ZohoOrganization

Select
    ZohoOrganization.ZohoOrganizationId,
    ZohoOrganization.ClientId,
    ZohoOrganization.OrganizationName,
    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrgAddressId,

    Client.ClientId,
    Client.ClientName,

	" + FullAddress() + @" 

From ZohoOrganization
    LEFT JOIN Client ON Client.ClientId = ZohoOrganization.ClientId" + AddressJoin("ZohoOrganization.OrgAddressId") + @" WHERE
    (@ZohoOrganizationId IS NULL OR ZohoOrganization.ZohoOrganizationId = @ZohoOrganizationId)
AND (@OrganizationId IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@ClientId	IS NULL OR Client.ClientId = @ClientId)
";
        }
        
        public static string qry_Inward()
        {
            // Each FOR XML PATH('') subquery joins its rows into one string, and
            // reverse/stuff/reverse then cuts the last two characters. For example, 'A (1 Pcs. 2
            // Qty), B (3 Pcs. 4 Qty), ' becomes '... 4 Qty)'. Every row fragment must therefore
            // end in a two-character separator, or real text gets cut. FOR XML also escapes
            // characters such as & to &amp;. When there are no rows, the list is NULL.
            return @"
--qry_Inward
SELECT ROW_NUMBER() OVER (ORDER BY Inward.InwardNo) as RowIndex,

Inward.InwardId,
Inward.InwardNo,
Inward.InwardDate,
Inward.ChallanNo,
CONVERT(VARCHAR, Inward.InwardId) + ' - ' + CONVERT(VARCHAR, Inward.ChallanNo) as InwardName,

ZohoContact.ContactId,
ZohoContact.ContactName,

--Inward Item
IsNull((SELECT SUM(InwardItem.Piece) FROM InwardItem WHERE InwardItem.InwardId = Inward.InwardId), 0) as TotalPiece,
IsNull((SELECT SUM(InwardItem.Quantity) FROM InwardItem WHERE InwardItem.InwardId = Inward.InwardId), 0) as TotalQuantity,

reverse(stuff(reverse((SELECT ZohoItem.ItemName + ' ('+ CONVERT(VARCHAR, IsNull(InwardItem.Piece, 0)) + ' Pcs. ' + CONVERT(VARCHAR, InwardItem.Quantity) + ' Qty), ' 
	FROM InwardItem LEFT JOIN ZohoItem ON ZohoItem.ItemId = InwardItem.ItemId
	WHERE InwardItem.InwardId = Inward.InwardId
	FOR XML PATH(''))), 1, 2, '')) AS InwardItemList,	

--Return Item
IsNull((SELECT SUM(InwardReturnItem.Piece) FROM InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId WHERE InwardReturn.InwardId = Inward.InwardId), 0) as TotalReturnPiece,
IsNull((SELECT SUM(InwardReturnItem.Quantity) FROM InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId WHERE InwardReturn.InwardId = Inward.InwardId), 0) as TotalReturnQuantity,
IsNull((SELECT SUM(InwardReturnItem.RecQuantity) FROM InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId WHERE InwardReturn.InwardId = Inward.InwardId), 0) as TotalReturnRecQuantity,
IsNull((SELECT SUM(InwardReturnItem.Short) FROM InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId WHERE InwardReturn.InwardId = Inward.InwardId), 0) as TotalReturnShort,

reverse(stuff(reverse((SELECT 'SA-' + CONVERT(VARCHAR,InwardReturn.InwardReturnId) + 'EAT BB' + CONVERT(VARCHAR, InwardReturn.InwardReturnNo) + '-' + CONVERT(VARCHAR, InwardReturn.InwardReturnDate, 103) + ', Challan: ' + InwardReturn.ChallanNo + ', Bill: ' + InwardReturn.BillNo + 'BBO NL' +
	(reverse(stuff(reverse((SELECT InwardZohoItem.ItemName + '-' + ZohoItem.ItemName + ' ('+ CONVERT(VARCHAR, IsNull(InwardReturnItem.Piece, 0)) + ' Pcs.  ' + CONVERT(VARCHAR, InwardReturnItem.Quantity) + ' Qty, RQ: ' + CONVERT(VARCHAR, IsNull(InwardReturnItem.RecQuantity, 0))+ ', Short: ' + CONVERT(VARCHAR, IsNull(InwardReturnItem.Short, 0)) + ') NL' 
		FROM InwardReturnItem 
			LEFT JOIN ZohoItem ON ZohoItem.ItemId = InwardReturnItem.ItemId
			LEFT JOIN ZohoItem InwardZohoItem ON InwardZohoItem.ItemId = InwardReturnItem.InwardItemId
		WHERE InwardReturnItem.InwardReturnId = InwardReturn.InwardReturnId
		FOR XML PATH(''))), 1, 2, ''))) + 'EA NL' 
	FROM InwardReturn
	WHERE InwardReturn.InwardId = Inward.InwardId
	FOR XML PATH(''))), 1, 2, '')) AS ReturnItemList,

--Pending Item
(Case When ((Select SUM(InwardItem.Quantity) From InwardItem WHERE InwardItem.InwardId = Inward.InwardId) - IsNull((Select SUM(InwardReturnItem.Quantity) From InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId WHERE InwardReturn.InwardId = Inward.InwardId), 0)) > 0 Then 
(reverse(stuff(reverse((SELECT ZohoItem.ItemName + ' (' 
	+ CONVERT(VARCHAR, InwardItem.Piece - (IsNull((Select SUM(InwardReturnItem.Piece) From InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardId = Inward.InwardId Where InwardReturnItem.InwardItemId = InwardItem.ItemId AND InwardReturnItem.InwardReturnId = InwardReturn.InwardReturnId), 0))) + ' Pcs. ' 
	+ CONVERT(VARCHAR, InwardItem.Quantity - (IsNull((Select SUM(InwardReturnItem.Quantity) From InwardReturnItem LEFT JOIN InwardReturn ON InwardReturn.InwardId = Inward.InwardId Where InwardReturnItem.InwardItemId = InwardItem.ItemId AND InwardReturnItem.InwardReturnId = InwardReturn.InwardReturnId), 0))) + ' Qty), ' 
	FROM InwardItem LEFT JOIN ZohoItem ON ZohoItem.ItemId = InwardItem.ItemId
	WHERE InwardItem.InwardId = Inward.InwardId
	FOR XML PATH(''))), 1, 2, '')))
Else '' 
End)
AS PendingItemList,

Client.ClientId,
Client.ClientName

INTO #SM
From Inward
	INNER JOIN ZohoContact On ZohoContact.ContactId  = Inward.ContactId
	INNER JOIN Client  On Client.ClientId  = Inward.ClientId
	
Where
		(@InwardId		    IS NULL OR Inward.InwardId	    = @InwardId)
	AND	(@ClientId      		IS NULL OR Client.ClientId	        = @ClientId)
	AND	(@ContactId      		IS NULL OR ZohoContact.ContactId	        = @ContactId)

    AND	(@MasterSearch		    IS NULL OR Inward.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')
Group By

    Inward.InwardId,
    Inward.InwardNo,
    Inward.InwardDate,
    Inward.ChallanNo,

    ZohoContact.ContactId,
    ZohoContact.ContactName,

    Client.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(#SM.TotalPiece - #SM.TotalReturnPiece) as TotalPendignPiece,
	(#SM.TotalQuantity - #SM.TotalReturnQuantity) as TotalPendignQuantity,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
	AND (@IsPendingReturn IS NULL OR (@IsPendingReturn = 1 AND (#SM.TotalQuantity - #SM.TotalReturnQuantity) > 0))

";
        }
        /// <summary>
        /// Lists inward item lines with what remains after returns. pendingPiece and
        /// pendingQuantity subtract amounts summed from InwardReturnItem for the same inward, with
        /// ISNULL treating a missing value or sum as 0. For example, Quantity 50 with returns of 20
        /// and 10 leaves 20. The LEFT JOINs keep a line even when its inward or item row is
        /// missing.
        /// </summary>
        public static string qry_InwardItem()
        {
            // The GROUP BY lists every selected column and selects no aggregate, so it only
            // collapses identical rows. @IsPendingReturn = 1 keeps lines with pendingQuantity
            // above 0, and any other non-null value returns nothing. TotalRecord still counts
            // every row in #SM before that filter.
            return @"
--qry_InwardItem

Select

InwardItem.InwardItemId,
InwardItem.ItemId,
InwardItem.Piece,
InwardItem.Quantity,
InwardItem.Rate,
InwardItem.Description,
InwardItem.ZohoAdjustmentId,

Inward.InwardId,
Inward.InwardNo,
Inward.ChallanNo,
Inward.ContactId,

ZohoItem.ItemName,
ZohoItem.ZohoItemId,
ZohoItem.OrganizationId,

(ISNULL(InwardItem.Piece, 0) - ISNULL((Select SUM(IRI.Piece) From InwardReturnItem as IRI LEFT JOIN InwardReturn IR ON IR.InwardReturnId = IRI.InwardReturnId Where IRI.InwardItemId = InwardItem.ItemId AND IR.InwardId = Inward.InwardId), 0)) as pendingPiece,
(ISNULL(InwardItem.Quantity, 0) - ISNULL((Select SUM(IRI.Quantity) From InwardReturnItem IRI LEFT JOIN InwardReturn IR ON IR.InwardReturnId = IRI.InwardReturnId Where IRI.InwardItemId = InwardItem.ItemId AND IR.InwardId = Inward.InwardId), 0)) as pendingQuantity

INTO #SM
From InwardItem
    LEFT JOIN Inward ON Inward.InwardId = InwardItem.InwardId      
    LEFT JOIN ZohoItem ON ZohoItem.ItemId = InwardItem.ItemId      
        
WHERE
	(@InwardItemId	IS NULL OR InwardItem.InwardItemId = @InwardItemId)
AND	(@InwardId		IS NULL OR Inward.InwardId      = @InwardId)
AND	(@ItemId		IS NULL OR InwardItem.ItemId      = @ItemId)
AND (@InwardId 		IS NULL OR Inward.InwardId         = @InwardId)
AND (@ContactId     IS NULL OR Inward.ContactId       = @ContactId)

Group By
    InwardItem.InwardItemId,
    InwardItem.ItemId,
    InwardItem.Piece,
    InwardItem.Quantity,
    InwardItem.Rate,
    InwardItem.Description,
    InwardItem.ZohoAdjustmentId,

    ZohoItem.ItemName,
    ZohoItem.ZohoItemId,
    ZohoItem.OrganizationId,

    Inward.InwardId,
    Inward.InwardNo,
    Inward.ChallanNo,
    Inward.ContactId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM
WHERE
	(@IsPendingReturn	IS NULL OR (@IsPendingReturn = 1 AND #SM.pendingQuantity > 0))
";
        }
        /// <summary>
        /// Pages inward returns joined to their inward and client; the inner joins drop a return
        /// whose inward or client is missing. RowIndex orders by Inward.InwardNo, so several
        /// returns under one inward tie, and ROW_NUMBER gives them no fixed order among themselves.
        /// </summary>
        public static string qry_InwardReturn()
        {
            // @InwardIdIn switches on the IN filter, whose ids come from the prepended #InwardIdIn
            // table. @MasterSearch matches the return's challan, the inward's challan or the
            // client name. @FromRow and @ToRow page by RowIndex inclusively, and TotalRecord
            // reports all matches before paging.
            return GetINQuery("InwardIdIn") + @"
--qry_InwardReturn
SELECT ROW_NUMBER() OVER (ORDER BY Inward.InwardNo) as RowIndex,

InwardReturn.InwardReturnId,
InwardReturn.InwardReturnNo,
InwardReturn.InwardReturnDate,
InwardReturn.BillNo,
InwardReturn.ChallanNo,

Inward.InwardId,
Inward.InwardNo,
Inward.InwardDate,
Inward.ContactId,

Client.ClientId,
Client.ClientName

INTO #SM
From InwardReturn
	INNER JOIN Inward  On Inward.InwardId  = InwardReturn.InwardId
	INNER JOIN Client On Client.ClientId  = Inward.ClientId
	
Where
		(@InwardReturnId	IS NULL OR InwardReturn.InwardReturnId    = @InwardReturnId)
	AND	(@InwardId      	IS NULL OR Inward.InwardId	            = @InwardId)
	AND	(@ClientId      IS NULL OR Client.ClientId	            = @ClientId)
    AND (@InwardIdIn       IS NULL OR Inward.InwardId IN(SELECT #InwardIdIn.Id FROM #InwardIdIn))

    AND	(@MasterSearch		    IS NULL OR InwardReturn.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Inward.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')
Group By
    InwardReturn.InwardReturnId,
    InwardReturn.InwardReturnNo,
    InwardReturn.InwardReturnDate,
    InwardReturn.BillNo,
    InwardReturn.ChallanNo,

    Inward.InwardId,
    Inward.InwardNo,
    Inward.InwardDate,
    Inward.ContactId,

    Client.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
";
        }
    }
}
