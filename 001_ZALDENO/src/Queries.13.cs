/*
 * Builds SQL Server query text for inward returns, issues, issue returns, purchase-receive items
 * and item groups; each method only returns a string and runs nothing. Every optional filter is
 * written as "@X IS NULL OR column = @X", so a NULL parameter turns that filter off, but the
 * caller must still declare every parameter the text names. Most list queries select into the temp
 * table #SM and then return its rows with a TotalRecord column, and the paged ones keep only rows
 * whose RowIndex falls between @FromRow and @ToRow. Queries that filter on an id list put the text
 * from GetINQuery in front, so the #...In table they read from comes first in the batch.
 */
using Newtonsoft.Json;
using System.Web;

namespace ZALDENO
{
    public partial class Queries
    {
        #region Inward Return
        /// <summary>
        /// Lists inward return lines with their item, return header and inward header, filterable
        /// by inward line, return, item, inward, inward id list or contact.
        /// </summary>
        public static string qry_InwardReturnItem()
        {
            // The filter reads from the temp table #InwardIdIn, which this literal never creates,
            // so the text GetINQuery returns for "InwardIdIn" goes in front. The GROUP BY has no
            // aggregates and so works as a DISTINCT over the selected columns, which collapses
            // duplicates from the joins. The list is not paged: TotalRecord equals the number of
            // rows returned.
            return GetINQuery("InwardIdIn") + @"
--qry_InwardReturnItem

Select

InwardReturnItem.InwardReturnItemId,
InwardReturnItem.InwardItemId,
InwardReturnItem.ItemId,
InwardReturnItem.Piece,
InwardReturnItem.Quantity,
InwardReturnItem.RecQuantity,
InwardReturnItem.Short,
InwardReturnItem.Rate,
InwardReturnItem.Description,
InwardReturnItem.ZohoShortAdjustmentId,
InwardReturnItem.ZohoReturnAdjustmentId,

InwardReturn.InwardReturnId,

ZohoItem.ItemName,
ZohoItem.ZohoItemId,
ZohoItem.OrganizationId,

Inward.InwardId,
Inward.InwardNo,
Inward.ChallanNo,
Inward.ContactId

INTO #SM
From InwardReturnItem
    LEFT JOIN InwardReturn ON InwardReturn.InwardReturnId = InwardReturnItem.InwardReturnId      
    LEFT JOIN Inward ON Inward.InwardId = InwardReturn.InwardId      
    LEFT JOIN ZohoItem ON ZohoItem.ItemId = InwardReturnItem.ItemId      
        
WHERE
	(@InwardItemId	IS NULL OR InwardReturnItem.InwardItemId = @InwardItemId)
AND	(@InwardReturnId	IS NULL OR InwardReturn.InwardReturnId = @InwardReturnId)
AND	(@ItemId		IS NULL OR InwardReturnItem.ItemId      = @ItemId)
AND (@InwardId 		IS NULL OR Inward.InwardId         = @InwardId)
AND (@InwardIdIn     IS NULL OR Inward.InwardId IN(SELECT #InwardIdIn.Id FROM #InwardIdIn))
AND (@ContactId     IS NULL OR Inward.ContactId       = @ContactId)

Group By
    InwardReturnItem.InwardReturnItemId,
    InwardReturnItem.ItemId,
    InwardReturnItem.InwardItemId,
    InwardReturnItem.Piece,
    InwardReturnItem.Quantity,
    InwardReturnItem.RecQuantity,
    InwardReturnItem.Short,
    InwardReturnItem.Rate,
    InwardReturnItem.Description,
    InwardReturnItem.ZohoShortAdjustmentId,
    InwardReturnItem.ZohoReturnAdjustmentId,

    InwardReturn.InwardReturnId,

    InwardReturn.InwardId,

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
";
        }

        public static string qry_MaxInwardReturnNo()
        {
            // The INNER JOIN drops returns without a matching inward. With no rows, MAX yields a
            // single NULL row rather than no row.
            return @"
--qry_MaxInwardReturnNo
Select 
    Max(InwardReturnNo) as InwardReturnNo
From InwardReturn
	INNER JOIN Inward           On Inward.InwardId  = InwardReturn.InwardId
Where 
    (@ClientId      		IS NULL OR Inward.ClientId	        = @ClientId)
";
        }
        #endregion
        #region Inward

        public static string qry_MaxInwardNo()
        {
            return @"
--qry_MaxInwardNo
Select 
    Max(InwardNo) as InwardNo
From Inward
Where 
    (@ClientId      		IS NULL OR Inward.ClientId	        = @ClientId)
";
        }
        #endregion
        #region Issue
        /// <summary>
        /// Pages issue headers, newest IssueNo first, with their contacts, client, one linked
        /// inward, and totals and text summaries of issued, returned and still pending items.
        /// </summary>
        public static string qry_Issue()
        {
            // ROW_NUMBER is worked out before the rows go into #SM, so RowIndex 1 is the highest
            // IssueNo among the filtered rows. TotalRecord counts all of #SM before the page
            // filter: with 45 matches, @FromRow 11 and @ToRow 20 give 10 rows, each with
            // TotalRecord 45. The totals use IsNull(…, 0), so an issue with no items or returns
            // shows 0 rather than NULL, and the final SELECT can subtract them safely into the
            // TotalPendign columns.
            return @"
--qry_Issue
SELECT ROW_NUMBER() OVER (ORDER BY Issue.IssueNo DESC) as RowIndex,

Issue.IssueId,
Issue.IssueNo,
Issue.IssueDate,
Issue.ChallanNo,
Issue.BillNo,
Issue.eIssueType,

ZohoContact.ContactId,
ZohoContact.OrganizationId,
ZohoContact.ContactName,

PurchaseContact.ContactId PurchaseContactId,
PurchaseContact.ContactName PurchaseContactName,

--Issue Item
IsNull((SELECT SUM(IssueItem.Piece) FROM IssueItem WHERE IssueItem.IssueId = Issue.IssueId), 0) as TotalPiece,
IsNull((SELECT SUM(IssueItem.Quantity) FROM IssueItem WHERE IssueItem.IssueId = Issue.IssueId), 0) as TotalQuantity,

reverse(stuff(reverse((SELECT ZohoItem.ItemName + ' ('+ CONVERT(VARCHAR, IssueItem.Piece) + ' Pcs. ' + CONVERT(VARCHAR, IssueItem.Quantity) + ' Qty), ' 
	FROM IssueItem LEFT JOIN ZohoItem ON ZohoItem.ItemId = IssueItem.ItemId
	WHERE IssueItem.IssueId = Issue.IssueId
	FOR XML PATH(''))), 1, 2, '')) AS IssueItemList,	

--Return Item
IsNull((SELECT SUM(IssueReturnItem.Piece) FROM IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId WHERE IssueReturn.IssueId = Issue.IssueId), 0) as TotalReturnPiece,
IsNull((SELECT SUM(IssueReturnItem.Quantity) FROM IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId WHERE IssueReturn.IssueId = Issue.IssueId), 0) as TotalReturnQuantity,
IsNull((SELECT SUM(IssueReturnItem.RecQuantity) FROM IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId WHERE IssueReturn.IssueId = Issue.IssueId), 0) as TotalReturnRecQuantity,
IsNull((SELECT SUM(IssueReturnItem.Short) FROM IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId WHERE IssueReturn.IssueId = Issue.IssueId), 0) as TotalReturnShort,

reverse(stuff(reverse((SELECT 'SA-' + CONVERT(VARCHAR,IssueReturn.IssueReturnId) + 'EAT BB' + CONVERT(VARCHAR, IssueReturn.IssueReturnNo) + '-' + CONVERT(VARCHAR, IssueReturn.IssueReturnDate, 103) + ', Lot: ' + IssueReturn.MillLotNo + ', Challan: ' + IssueReturn.ChallanNo + ', Bill: ' + IssueReturn.BillNo + 'BBO NL' +
	(reverse(stuff(reverse((SELECT IssueZohoItem.ItemName + '-' + ZohoItem.ItemName + 'NL('+ CONVERT(VARCHAR, IssueReturnItem.Piece) + 'Pcs.  ' + CONVERT(VARCHAR, IssueReturnItem.Quantity) + 'Qty, RQ: ' + CONVERT(VARCHAR, IssueReturnItem.RecQuantity)+ ', Short: ' + CONVERT(VARCHAR, IssueReturnItem.Short) + ') NL' 
		FROM IssueReturnItem 
			LEFT JOIN ZohoItem ON ZohoItem.ItemId = IssueReturnItem.ItemId
			LEFT JOIN ZohoItem IssueZohoItem ON IssueZohoItem.ItemId = IssueReturnItem.IssueItemId
		WHERE IssueReturnItem.IssueReturnId = IssueReturn.IssueReturnId
		FOR XML PATH(''))), 1, 2, ''))) + 'EA NL' 
	FROM IssueReturn
	WHERE IssueReturn.IssueId = Issue.IssueId
	FOR XML PATH(''))), 1, 2, '')) AS ReturnItemList,

--Pending Item
(Case When ((Select SUM(IssueItem.Quantity) From IssueItem WHERE IssueItem.IssueId = Issue.IssueId) - IsNull((Select SUM(IssueReturnItem.Quantity) From IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId WHERE IssueReturn.IssueId = Issue.IssueId), 0)) > 0 Then 
(reverse(stuff(reverse((SELECT ZohoItem.ItemName + 'NL(' 
	+ CONVERT(VARCHAR, IssueItem.Piece - (IsNull((Select SUM(IssueReturnItem.Piece) From IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueId = Issue.IssueId Where IssueReturnItem.IssueItemId = IssueItem.ItemId AND IssueReturnItem.IssueReturnId = IssueReturn.IssueReturnId), 0))) + ' Pcs. ' 
	+ CONVERT(VARCHAR, IssueItem.Quantity - (IsNull((Select SUM(IssueReturnItem.Quantity) From IssueReturnItem LEFT JOIN IssueReturn ON IssueReturn.IssueId = Issue.IssueId Where IssueReturnItem.IssueItemId = IssueItem.ItemId AND IssueReturnItem.IssueReturnId = IssueReturn.IssueReturnId), 0))) + ' Qty), ' 
	FROM IssueItem LEFT JOIN ZohoItem ON ZohoItem.ItemId = IssueItem.ItemId
	WHERE IssueItem.IssueId = Issue.IssueId
	FOR XML PATH(''))), 1, 2, '')))
Else '' 
End)
AS PendingItemList,

Inward.InwardId,
Inward.InwardNo,
Inward.InwardDate,
Inward.ChallanNo InwardChallanNo,
InwardContact.ContactId InwardContactId,
InwardContact.ContactName InwardContactName,

Client.ClientId,
Client.ClientName

INTO #SM
From Issue
	INNER JOIN ZohoContact On ZohoContact.ContactId  = Issue.ContactId
	LEFT  JOIN ZohoContact PurchaseContact On PurchaseContact.ContactId  = Issue.PurchaseContactId
	INNER JOIN Client  On Client.ClientId  = Issue.ClientId
	LEFT  JOIN Inward On Inward.InwardId  = (IsNull((SELECT TOP(1) InwardId FROM IssueItem WHERE IssueItem.IssueId = Issue.IssueId), 0))
	LEFT  JOIN ZohoContact InwardContact On InwardContact.ContactId  = Inward.ContactId
	
Where
		(@IssueId		    IS NULL OR Issue.IssueId	    = @IssueId)
	AND	(@ClientId      		IS NULL OR Client.ClientId	        = @ClientId)
	AND	(@eIssueType      		IS NULL OR Issue.eIssueType	        = @eIssueType)

    AND	(@MasterSearch		    IS NULL OR Issue.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')
Group By

    Issue.IssueId,
    Issue.IssueNo,
    Issue.IssueDate,
    Issue.ChallanNo,
    Issue.BillNo,
    Issue.eIssueType,

    ZohoContact.ContactId,
    ZohoContact.OrganizationId,
    ZohoContact.ContactName,

    PurchaseContact.ContactId,
    PurchaseContact.ContactName,

    Inward.InwardId,
	Inward.InwardNo,
	Inward.InwardDate,
	Inward.ChallanNo,
	InwardContact.ContactId,
	InwardContact.ContactName,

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
";
        }

        /// <summary>
        /// Lists issue lines with their item, issue header, linked inward and that inward's
        /// contact, plus the pieces and quantity still pending return for each line.
        /// </summary>
        public static string qry_IssueItem()
        {
            // Pending values are the line amount minus the summed return amounts, with both sides
            // wrapped in ISNULL: Piece 10 with returns of 3 and 2 gives pendingPiece 5, and no
            // returns gives 10. @IsPendingReturn NULL keeps all rows, 1 keeps only rows with
            // pendingQuantity above 0, and any other non-NULL value such as 0 returns no rows at
            // all. The pending filter runs on #SM after counting, so TotalRecord holds the count
            // before that filter.
            return @"
--qry_IssueItem

Select

IssueItem.IssueItemId,
IssueItem.ItemId,
IssueItem.Piece,
IssueItem.Quantity,
IssueItem.Rate,
IssueItem.Description,
IssueItem.ZohoAdjustmentId,

Issue.IssueId,
Issue.IssueNo,
Issue.ChallanNo,
Issue.ContactId,

ZohoItem.ItemName,
ZohoItem.ZohoItemId,
ZohoItem.OrganizationId,

Inward.InwardId,
Contacts.ContactId CustContactId,
Contacts.ContactName CustContactName,

(ISNULL(IssueItem.Piece, 0) - ISNULL((Select SUM(IRI.Piece) From IssueReturnItem as IRI LEFT JOIN IssueReturn IR ON IR.IssueReturnId = IRI.IssueReturnId Where IRI.IssueItemId = IssueItem.ItemId AND IR.IssueId = Issue.IssueId), 0)) as pendingPiece,
(ISNULL(IssueItem.Quantity, 0) - ISNULL((Select SUM(IRI.Quantity) From IssueReturnItem IRI LEFT JOIN IssueReturn IR ON IR.IssueReturnId = IRI.IssueReturnId Where IRI.IssueItemId = IssueItem.ItemId AND IR.IssueId = Issue.IssueId), 0)) as pendingQuantity

INTO #SM
From IssueItem
    LEFT JOIN Issue ON Issue.IssueId = IssueItem.IssueId      
    LEFT JOIN ZohoItem ON ZohoItem.ItemId = IssueItem.ItemId      
    LEFT JOIN Inward ON Inward.InwardId = IssueItem.InwardId
    LEFT JOIN Contacts ON Contacts.ContactId = Inward.ContactId
        
WHERE
	(@IssueItemId	IS NULL OR IssueItem.IssueItemId = @IssueItemId)
AND	(@ItemId		IS NULL OR IssueItem.ItemId      = @ItemId)
AND (@IssueId 		IS NULL OR Issue.IssueId         = @IssueId)
AND (@ContactId     IS NULL OR Issue.ContactId       = @ContactId)

Group By
    IssueItem.IssueItemId,
    IssueItem.ItemId,
    IssueItem.Piece,
    IssueItem.Quantity,
    IssueItem.Rate,
    IssueItem.Description,
    IssueItem.ZohoAdjustmentId,

    ZohoItem.ItemName,
    ZohoItem.ZohoItemId,
    ZohoItem.OrganizationId,

    Inward.InwardId,
    Contacts.ContactId,
    Contacts.ContactName,

    Issue.IssueId,
    Issue.IssueNo,
    Issue.ChallanNo,
    Issue.ContactId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM
WHERE
	(@IsPendingReturn	IS NULL OR (@IsPendingReturn = 1 AND #SM.pendingQuantity > 0))
";
        }
        #endregion
        #region Issue Return
        /// <summary>
        /// Pages issue returns with their parent issue and client, ordered by IssueNo ascending and
        /// filterable by return, issue, client, an issue id list, or a master search text.
        /// </summary>
        public static string qry_IssueReturn()
        {
            // #IssueIdIn comes from the GetINQuery prefix. The INNER JOINs drop returns whose
            // issue or client is missing. @MasterSearch matches anywhere in the return challan,
            // the issue challan or the client name, because of the '%' on both sides. Rows that
            // share an IssueNo get RowIndex values in no fixed order among themselves.
            return GetINQuery("IssueIdIn") + @"
--qry_IssueReturn
SELECT ROW_NUMBER() OVER (ORDER BY Issue.IssueNo) as RowIndex,

IssueReturn.IssueReturnId,
IssueReturn.IssueReturnNo,
IssueReturn.IssueReturnDate,
IssueReturn.BillNo,
IssueReturn.ChallanNo,
IssueReturn.MillLotNo,

Issue.IssueId,
Issue.IssueNo,
Issue.IssueDate,
Issue.ContactId,
Issue.PurchaseContactId,

Client.ClientId,
Client.ClientName

INTO #SM
From IssueReturn
	INNER JOIN Issue  On Issue.IssueId  = IssueReturn.IssueId
	INNER JOIN Client On Client.ClientId  = Issue.ClientId
	
Where
		(@IssueReturnId	IS NULL OR IssueReturn.IssueReturnId    = @IssueReturnId)
	AND	(@IssueId      	IS NULL OR Issue.IssueId	            = @IssueId)
	AND	(@ClientId      IS NULL OR Client.ClientId	            = @ClientId)
    AND (@IssueIdIn       IS NULL OR Issue.IssueId IN(SELECT #IssueIdIn.Id FROM #IssueIdIn))

    AND	(@MasterSearch		    IS NULL OR IssueReturn.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Issue.ChallanNo	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')
Group By
    IssueReturn.IssueReturnId,
    IssueReturn.IssueReturnNo,
    IssueReturn.IssueReturnDate,
    IssueReturn.BillNo,
    IssueReturn.ChallanNo,
    IssueReturn.MillLotNo,

    Issue.IssueId,
    Issue.IssueNo,
    Issue.IssueDate,
    Issue.ContactId,
    Issue.PurchaseContactId,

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

        /// <summary>
        /// Lists issue return lines with their item, return, and issue header, filtered like the
        /// inward return lines above but on the issue tables.
        /// </summary>
        public static string qry_IssueReturnItem()
        {
            // Because the joins are LEFT JOINs, a line whose return or issue is missing still goes
            // into #SM with NULL header columns. Once @IssueId, @IssueIdIn or @ContactId is set,
            // though, the filter on those NULL columns drops such lines. TotalRecord equals the
            // number of rows returned, since no paging follows.
            return GetINQuery("IssueIdIn") + @"
--qry_IssueReturnItem

Select

IssueReturnItem.IssueReturnItemId,
IssueReturnItem.IssueItemId,
IssueReturnItem.ItemId,
IssueReturnItem.Piece,
IssueReturnItem.Quantity,
IssueReturnItem.RecQuantity,
IssueReturnItem.Short,
IssueReturnItem.Rate,
IssueReturnItem.Description,
IssueReturnItem.ZohoShortAdjustmentId,
IssueReturnItem.ZohoReturnAdjustmentId,

IssueReturn.IssueReturnId,

ZohoItem.ItemName,
ZohoItem.ZohoItemId,
ZohoItem.OrganizationId,

Issue.IssueId,
Issue.IssueNo,
Issue.ChallanNo,
Issue.ContactId

INTO #SM
From IssueReturnItem
    LEFT JOIN IssueReturn ON IssueReturn.IssueReturnId = IssueReturnItem.IssueReturnId      
    LEFT JOIN Issue ON Issue.IssueId = IssueReturn.IssueId      
    LEFT JOIN ZohoItem ON ZohoItem.ItemId = IssueReturnItem.ItemId      
        
WHERE
	(@IssueItemId	IS NULL OR IssueReturnItem.IssueItemId = @IssueItemId)
AND	(@IssueReturnId	IS NULL OR IssueReturn.IssueReturnId = @IssueReturnId)
AND	(@ItemId		IS NULL OR IssueReturnItem.ItemId      = @ItemId)
AND (@IssueId 		IS NULL OR Issue.IssueId         = @IssueId)
AND (@IssueIdIn     IS NULL OR Issue.IssueId IN(SELECT #IssueIdIn.Id FROM #IssueIdIn))
AND (@ContactId     IS NULL OR Issue.ContactId       = @ContactId)

Group By
    IssueReturnItem.IssueReturnItemId,
    IssueReturnItem.ItemId,
    IssueReturnItem.IssueItemId,
    IssueReturnItem.Piece,
    IssueReturnItem.Quantity,
    IssueReturnItem.RecQuantity,
    IssueReturnItem.Short,
    IssueReturnItem.Rate,
    IssueReturnItem.Description,
    IssueReturnItem.ZohoShortAdjustmentId,
    IssueReturnItem.ZohoReturnAdjustmentId,

    IssueReturn.IssueReturnId,

    IssueReturn.IssueId,

    ZohoItem.ItemName,
    ZohoItem.ZohoItemId,
    ZohoItem.OrganizationId,

    Issue.IssueId,
    Issue.IssueNo,
    Issue.ChallanNo,
    Issue.ContactId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM
";
        }

        /// <summary>
        /// Returns the highest IssueReturnNo, scoped to one client through the parent issue, or
        /// NULL when no return matches.
        /// </summary>
        public static string qry_MaxIssueReturnNo()
        {
            return @"
--qry_MaxIssueReturnNo
Select 
    Max(IssueReturnNo) as IssueReturnNo
From IssueReturn
	INNER JOIN Issue           On Issue.IssueId  = IssueReturn.IssueId
Where 
    (@ClientId      		IS NULL OR Issue.ClientId	        = @ClientId)
";
        }
        #endregion
        #region Issue

        public static string qry_MaxIssueNo()
        {
            return @"
--qry_MaxIssueNo
Select 
    Max(IssueNo) as IssueNo
From Issue
Where 
    (@ClientId      		IS NULL OR Issue.ClientId	        = @ClientId)
";
        }
        #endregion
        #region Zoho Purchase Receive
        /// <summary>
        /// Lists the lines of a purchase receive with their item details; it has no temp table,
        /// paging or TotalRecord.
        /// </summary>
        public static string qry_ZohoPurchaseReceiveItem()
        {
            // With both parameters NULL, every receive line in the table comes back. The LEFT JOIN
            // keeps lines whose item row is missing, with NULL item columns.
            return @"
--qry_ZohoPurchaseReceiveItem

Select
ZohoPurchaseReceiveItem.PurchaseReceiveItemId,
ZohoPurchaseReceiveItem.PurchaseReceiveId,
ZohoPurchaseReceiveItem.POQty,
ZohoPurchaseReceiveItem.PendingReceivedQty,
ZohoPurchaseReceiveItem.ReceivedQty,
ZohoPurchaseReceiveItem.Description,

ZohoItem.ItemId,
ZohoItem.ItemName,
ZohoItem.ZohoItemId,
ZohoItem.OrganizationId

From ZohoPurchaseReceiveItem
    LEFT JOIN ZohoItem ON ZohoItem.ItemId = ZohoPurchaseReceiveItem.ItemId      
        
WHERE 
    (@PurchaseReceiveItemId	IS NULL OR ZohoPurchaseReceiveItem.PurchaseReceiveItemId = @PurchaseReceiveItemId)
AND	(@PurchaseReceiveId	    IS NULL OR ZohoPurchaseReceiveItem.PurchaseReceiveId = @PurchaseReceiveId)
";
        }
        #endregion
        #region Item Group
        /// <summary>
        /// Pages item groups with their organization, ordered by eStatus and then by newest
        /// ItemGroupId, with filters on id, exact name, name search, organization, an organization
        /// id list and status.
        /// </summary>
        public static string qry_ItemGroup()
        {
            // The join picks one organization row per group through a TOP 1 subquery, so groups
            // never repeat when several organization rows share an OrganizationId. @eStatus keeps
            // only that status, and @eStatusNot drops only that status; both can be set together.
            // The ORDER BY on the insert does not fix the order of rows in #SM, and the final
            // SELECT has no ORDER BY, so RowIndex is what carries the order. TotalRecord counts
            // all filtered groups before paging.
            return GetINQuery("OrganizationIdIn") + @"
--qry_ItemGroup

SELECT ROW_NUMBER() OVER (ORDER BY ZohoItemGroup.eStatus, ZohoItemGroup.ItemGroupId DESC) as RowIndex,

	ZohoItemGroup.ItemGroupId,
	ZohoItemGroup.GroupName,
	ZohoItemGroup.ProfitPerc,
	ZohoItemGroup.eStatus,
	ZohoItemGroup.ZohoCategoryId,
	ZohoItemGroup.ZohoParentCategoryId,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From ZohoItemGroup
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoItemGroup.OrganizationId)
        
WHERE
	(@ItemGroupId	    IS NULL OR ZohoItemGroup.ItemGroupId = @ItemGroupId)
AND	(@GroupName     	IS NULL OR ZohoItemGroup.GroupName = @GroupName)
AND	(@MasterSearch		IS NULL OR ZohoItemGroup.GroupName LIKE '%' + @MasterSearch +'%')

AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND (@OrganizationIdIn  IS NULL OR ZohoOrganization.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))

AND (@eStatus 	 IS NULL OR ZohoItemGroup.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoItemGroup.eStatus <> @eStatusNot)

Group By

    ZohoItemGroup.ItemGroupId,
	ZohoItemGroup.GroupName,
	ZohoItemGroup.ProfitPerc,
	ZohoItemGroup.eStatus,
	ZohoItemGroup.ZohoCategoryId,
	ZohoItemGroup.ZohoParentCategoryId,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

ORDER BY ZohoItemGroup.eStatus, ZohoItemGroup.ItemGroupId DESC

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
    }
}
