/*
 * Supplies the T-SQL text for the data layer: each static qry_ method returns one fixed batch, and
 * GetQuery picks a batch by reflection from an eSP value whose name matches the method. Most
 * filters take the form "(@P IS NULL OR column = @P)", so a NULL parameter switches that filter
 * off, but every parameter a batch references must still be declared and passed, as NULL when
 * unused. The Country, State, City and Area lookups fill a #SM temp table numbered by ROW_NUMBER.
 * They then return the rows between @FromRow and @ToRow, each with TotalRecord, the count of all
 * filtered rows. GetINQuery emits a separate fragment that splits a comma-separated SQL variable
 * into rows of a temp table. qry_Client also splices text from FullAddress, AddressJoin and
 * AddressGroupBy into its select list, join list and GROUP BY.
 */
using System;
using ZALDENO;
using System.Reflection;

namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// Finds a public method of Queries whose name is exactly SP's enum name, invokes it with
        /// no arguments and returns its result as a string. For example, an eSP value named
        /// qry_Country runs qry_Country(). The static query methods ignore the Queries instance
        /// passed to Invoke, and because the argument array is null, only parameterless methods can
        /// be reached this way.
        /// </summary>
        public string GetQuery(eSP SP)
        {
            Type callType = typeof(Queries);

            // If no public method has this name, GetMethod returns null and the next line throws
            // NullReferenceException. If several overloads share the name, GetMethod throws
            // AmbiguousMatchException.
            MethodInfo callMethod = callType.GetMethod(SP.ToString());
            // Invoke throws TargetParameterCountException for a method that takes parameters, and
            // ToString throws if the method returns null.
            return callMethod.Invoke(new Queries(), null).ToString();
        }

        public static string GetINQuery(string ParaIn)
        {
            // Trace for @X = 'a,,b': CHARINDEX finds index 2, so 'a' is inserted and @X becomes
            // ',b'. The index is then 1, which takes the ELSE branch and drops the comma, leaving
            // 'b'. No comma remains, so 'b' is inserted and the loop breaks. Empty items are
            // skipped, and for 'a,' the RIGHT call leaves an empty string, which ends the loop.
            // The delimiter variable is plain varchar, which T-SQL treats as length 1, enough for
            // the single comma.
            string Result = " create table #"+ParaIn+"\r\n(\r\n\tId   nvarchar(MAX)\r\n)\r\n\r\nDeclare @"+ParaIn+"DelimiterO varchar\r\nSet @"+ParaIn+"DelimiterO = ',' \r\n\r\nDECLARE @"+ParaIn+"IndexO int\r\nSET @"+ParaIn+"IndexO = -1\r\n\r\nWHILE (LEN(@"+ParaIn+") > 0)\r\n  BEGIN \r\n    SET @"+ParaIn+"IndexO = CHARINDEX(@"+ParaIn+"DelimiterO , @"+ParaIn+") \r\n    IF (@"+ParaIn+"IndexO = 0) AND (LEN(@"+ParaIn+") > 0) \r\n      BEGIN  \r\n        INSERT INTO #" + ParaIn+" VALUES (@"+ParaIn +")\r\n          BREAK \r\n      END \r\n    IF (@"+ParaIn+"IndexO > 1) \r\n      BEGIN  \r\n        INSERT INTO #"+ ParaIn + " VALUES (LEFT(@"+ParaIn +", @"+ParaIn +"IndexO - 1))  \r\n        SET @"+ParaIn +" = RIGHT(@"+ParaIn +", (LEN(@"+ParaIn +") - @"+ParaIn +"IndexO)) \r\n      END \r\n    ELSE\r\n      SET @"+ParaIn +" = RIGHT(@"+ParaIn +", (LEN(@"+ParaIn +") - @"+ParaIn +"IndexO))\r\n    END ";

            // The fragment creates #ParaIn, so emitting it twice with the same name in one session
            // fails because that temp table already exists.
            return Result;
        }

        #region Client Start ////////////////////////////

        /// <summary>
        /// Builds one batch in three steps. #SS keeps each client's subscription with the latest
        /// EndDate through CROSS APPLY TOP 1, and #TS copies the TimeSchedule rows. The final
        /// select LEFT JOINs both to Client, so a client with no subscription or schedule still
        /// appears, with NULL in those columns. GROUP BY merges the extra rows produced by several
        /// schedule rows or several ZohoOrganization rows into one row per client, where FromTime
        /// is the earliest and ToTime the latest schedule time.
        /// </summary>
        public static string qry_Client()
        {
            string Qry = string.Empty;

            // DisplayClientName appends the client's count of templates with eStatus 1, as in
            // "Name (3)", and DesignationName maps 1 to Admin and 2 to Client, otherwise NULL.
            // SMSValidityDays and SMSRemDays count both end days, so a subscription from the 1st
            // to the 30th gives 30. SMSRemDaysPerc uses integer division: with 10 days left of 30
            // it gives (9*100)/30 = 30. BalPerc divides by MaxSMS+1 so a zero MaxSMS cannot divide
            // by zero; MaxSMS 100 with UsedSMS 40 gives 6000/101 = 59.
            Qry = @"
--qry_Client
Select SS.*
INTO #SS
From Client
CROSS APPLY
(
	SELECT  TOP 1 *
    FROM    SMSSubscription
    WHERE   SMSSubscription.ClientId  = Client.ClientId
    ORDER BY SMSSubscription.EndDate DESC
) SS

SELECT
    ClientId,
    ToTime,
    FromTime,
    grp = DATEDIFF(day, 0, FromTime) -
            ROW_NUMBER() OVER (PARTITION BY ClientId ORDER BY FromTime)
INTO #TS
FROM TimeSchedule

SELECT 
    --ROW_NUMBER() OVER (ORDER BY Client.eStatus, Client.ClientName, Country.CountryName, State.StateName, City.CityName, Area.AreaName) as RowIndex,

    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,
    Client.DesignationId,
    Client.ReminderDate,
    Client.ClientAddressId,
    Client.eRouteType,
    Client.eTemplateRestriction,
    Client.SMSProviderId,
    Client.SuggestedProviderId,
    Client.SenderIdCount,
    Client.IsAutoEventWish,
    Client.eDefaultLanguage,
    Client.IsZalnerioClient,
    Client.IsSMSClient,
    Client.IsBooksClient,
    Client.eStatus,

    Client.ClientName + ' (' + Convert(varchar, (SELECT COUNT(1) FROM Template WHERE Template.ClientId = Client.ClientId AND Template.eStatus = 1)) + ')' as DisplayClientName,
    CASE WHEN Client.DesignationId = 1 THEN 'Admin'
	     WHEN Client.DesignationId = 2 THEN 'Client' END As DesignationName,

    Logins.UserName,
	SS.SMSSubscriptionId,
	SS.StartDate,
	SS.EndDate,
	SS.MaxSMS,
    SS.UsedSMS,
    SS.CalculatedSMS,
    SS.AssignSMS,
    SMSValidityDays = DATEDIFF(DAY, SS.StartDate, SS.EndDate) + 1,
    SMSRemDays = DATEDIFF(DAY, GETDATE(), SS.EndDate) + 1,
    ((DATEDIFF(DAY, GETDATE(), SS.EndDate) - 1) * 100) / (DATEDIFF(DAY, SS.StartDate, SS.EndDate) + 1) SMSRemDaysPerc,
    (SS.MaxSMS - SS.UsedSMS) BalSMS,
    ((SS.MaxSMS - SS.UsedSMS) * 100) / (SS.MaxSMS+1) BalPerc,
    FromTime = MIN(TS.FromTime),
    ToTime = MAX(Ts.ToTime),
    --DateFrom = convert(varchar, (SELECT MIN(ToTime) From #TS Where #TS.ClientId = Client.ClientId GROUP BY #TS.ClientId),105),
    --DateTo = convert(varchar,(SELECT MAX(FromTime) From #TS Where #TS.ClientId = Client.ClientId GROUP BY #TS.ClientId),105)
    	
    " + FullAddress() + @" 
    	
FROM Client
    LEFT JOIN Logins ON Logins.ClientId = Client.ClientId
    LEFT JOIN ZohoOrganization ZOrg ON ZOrg.ClientId = Client.ClientId
    LEFT JOIN #SS SS ON SS.ClientId = Client.ClientId
    LEFT JOIN #TS TS ON TS.ClientId = Client.ClientId" + AddressJoin("Client.ClientAddressId") + @"WHERE
    (@ClientId	    IS NULL OR Client.ClientId	    = @ClientId)
AND (@MobileNo	    IS NULL OR Client.MobileNo	    = @MobileNo)
AND (@DesignationId IS NULL OR Client.DesignationId = @DesignationId)

AND (@FromReminderDate  IS NULL OR Client.ReminderDate   >= @FromReminderDate)
AND (@ToReminderDate    IS NULL OR Client.ReminderDate   <= @ToReminderDate)

--AND	(@ClientUId	    IS NULL OR Client.ClientUId	        = @ClientUId)

AND	(@MasterSearch		    IS NULL OR Client.ClientName  LIKE '%' + @MasterSearch +'%'
                                    OR Client.ClientId    LIKE '%' + @MasterSearch +'%'
                                    OR Logins.UserName    LIKE '%' + @MasterSearch +'%')

AND (@eRouteType			IS NULL OR Client.eRouteType			= @eRouteType)
AND (@eTemplateRestriction	IS NULL OR Client.eTemplateRestriction	= @eTemplateRestriction)
AND (@SMSProviderId			IS NULL OR Client.SMSProviderId			= @SMSProviderId)
AND (@SuggestedProviderId	IS NULL OR Client.SuggestedProviderId	= @SuggestedProviderId)
AND (@SenderIdCount			IS NULL OR Client.SenderIdCount			= @SenderIdCount)
AND (@IsAutoEventWish	    IS NULL OR Client.IsAutoEventWish	    = @IsAutoEventWish)
AND (@eDefaultLanguage		IS NULL OR Client.eDefaultLanguage		= @eDefaultLanguage)

AND (@OrganizationId		IS NULL OR ZOrg.OrganizationId		    = @OrganizationId)

AND ((@IsZalnerioClient IS NULL AND @IsSMSClient IS NULL AND @IsBooksClient IS NULL)
    OR (Client.IsZalnerioClient = @IsZalnerioClient OR Client.IsSMSClient = @IsSMSClient OR Client.IsBooksClient = @IsBooksClient))

AND (@eStatus			    IS NULL OR Client.eStatus			= @eStatus)
AND	(@eStatusNot		    IS NULL OR Client.eStatus      	    <> @eStatusNot)

GROUP BY
    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,
    Client.DesignationId,
    Client.ReminderDate,
    Client.ClientAddressId,
    Client.eRouteType,
    Client.eTemplateRestriction,
    Client.SMSProviderId,
    Client.SuggestedProviderId,
    Client.SenderIdCount,
    Client.IsAutoEventWish,
    Client.eDefaultLanguage,
    Client.IsZalnerioClient,
    Client.IsSMSClient,
    Client.IsBooksClient,
    Client.eStatus,

    Logins.UserName,
    SS.SMSSubscriptionId,
	SS.StartDate,
	SS.EndDate,
	SS.MaxSMS,
    SS.UsedSMS,
    SS.CalculatedSMS,
    SS.AssignSMS,
    " + AddressGroupBy() + @"

ORDER BY Client.eStatus, Client.ClientName

--SELECT 
--	#SM.*,
--	(Select Count(1) From #SM) TotalRecord
--FROM #SM

--WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
--	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
    
--ORDER BY Client.eStatus, Client.ClientName, Country.CountryName, State.StateName, City.CityName, Area.AreaName
";
            // FullAddress() follows a trailing comma and precedes FROM, so its text must begin
            // with a column and end without a comma. AddressJoin's text runs straight into WHERE
            // with no space, so it must end in whitespace. AddressGroupBy follows "SS.AssignSMS,"
            // and precedes ORDER BY, so it must supply at least one expression. When all three
            // product flags are NULL, no product filter applies. Otherwise a client passes if any
            // supplied flag matches, because a comparison with a NULL parameter is never true.
            return Qry;
        }

        public static string qry_Get_Client_Country_Currency_Code()
        {
            string Qry = string.Empty;

            Qry = @"
SELECT 
    Client.ClientId,
    Country.CountryId,
    Country.CountryName,
    Country.CountryCode,
    Country.CurrencyCode 
From Client
    LEFT JOIN Address ON Address.AddressId = Client.ClientAddressId
    LEFT JOIN Country ON Country.CountryId = Address.CountryId
WHERE
	(@ClientId      IS NULL OR Client.ClientId  = @ClientId)
AND (@eStatus		IS NULL OR Client.eStatus	= @eStatus)
AND	(@eStatusNot	IS NULL OR Client.eStatus   <> @eStatusNot)
";

            return Qry;
        }
		
		public static string qry_Client_Organization_Wise()
        {
            string Qry = string.Empty;

            Qry = @"
SELECT 
    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,
    Client.eStatus,

    Logins.UserName
    	
From ZohoOrganization ZOrg
	INNER JOIN Client ON Client.ClientId = ZOrg.ClientId
    Left JOIN Logins ON Logins.ClientId = Client.ClientId

WHERE
	(@ClientId			IS NULL OR Client.ClientId  = @ClientId)
AND (@OrganizationId	IS NULL OR ZOrg.OrganizationId = @OrganizationId)

AND	(@MasterSearch	IS NULL OR Client.ClientName    LIKE '%' + @MasterSearch +'%'
                            OR Logins.UserName      LIKE '%' + @MasterSearch +'%')

AND (@eStatus			    IS NULL OR Client.eStatus			= @eStatus)
AND	(@eStatusNot		    IS NULL OR Client.eStatus      	    <> @eStatusNot)
";

            return Qry;
        }

        public static string qry_ClientCompact()
        {
            string Qry = string.Empty;

            Qry = @"
--qry_Client
SELECT 
    --ROW_NUMBER() OVER (ORDER BY Client.eStatus, Client.ClientName) as RowIndex,

    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,
    Client.DesignationId,
    Client.ReminderDate,
    Client.ClientAddressId,
    Client.eRouteType,
    Client.eTemplateRestriction,
    Client.SMSProviderId,
    Client.SuggestedProviderId,
    Client.SenderIdCount,
    Client.IsAutoEventWish,
    Client.eDefaultLanguage,
    Client.IsZalnerioClient,
    Client.IsSMSClient,
    Client.IsBooksClient,
    Client.eStatus,

    Client.ClientName + ' (' + Convert(varchar, (SELECT COUNT(1) FROM Template WHERE Template.ClientId = Client.ClientId AND Template.eStatus = 1)) + ')' as DisplayClientName,
    CASE WHEN Client.DesignationId = 1 THEN 'Admin'
	     WHEN Client.DesignationId = 2 THEN 'Client' END As DesignationName

--INTO #SM
From Client
WHERE
		(@ClientId	    IS NULL OR Client.ClientId	            = @ClientId)
    AND (@MobileNo	    IS NULL OR Client.MobileNo	            = @MobileNo)
    AND (@DesignationId	IS NULL OR Client.DesignationId	        = @DesignationId)

    AND (@FromReminderDate  IS NULL OR Client.ReminderDate   >= @FromReminderDate)
    AND (@ToReminderDate    IS NULL OR Client.ReminderDate   <= @ToReminderDate)
    AND	(@ClientNameLike	IS NULL OR Client.ClientName	    LIKE '%' + @ClientNameLike +'%')
    AND	(@MasterSearch		IS NULL OR Client.ClientName	    LIKE '%' + @MasterSearch +'%')
	AND (@eRouteType			IS NULL OR Client.eRouteType			= @eRouteType)
	AND (@IsAutoEventWish	    IS NULL OR Client.IsAutoEventWish	    = @IsAutoEventWish)
	AND (@eDefaultLanguage		IS NULL OR Client.eDefaultLanguage		= @eDefaultLanguage)
	AND (@IsZalnerioClient		IS NULL OR Client.IsZalnerioClient		= @IsZalnerioClient)
	AND (@IsSMSClient			IS NULL OR Client.IsSMSClient			= @IsSMSClient)
	AND (@IsBooksClient			IS NULL OR Client.IsBooksClient			= @IsBooksClient)

	AND (@eStatus			    IS NULL OR Client.eStatus			= @eStatus)
    AND	(@eStatusNot		    IS NULL OR Client.eStatus      	    <> @eStatusNot)
    --AND (@eTemplateRestriction	IS NULL OR Client.eTemplateRestriction	= @eTemplateRestriction)
	--AND (@SMSProviderId			IS NULL OR Client.SMSProviderId			= @SMSProviderId)
	--AND (@SuggestedProviderId	IS NULL OR Client.SuggestedProviderId	= @SuggestedProviderId)
	--AND (@SenderIdCount			IS NULL OR Client.SenderIdCount			= @SenderIdCount)

Group By
    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,
    Client.DesignationId,
    Client.ReminderDate,
    Client.ClientAddressId,
    Client.eRouteType,
    Client.eTemplateRestriction,
    Client.SMSProviderId,
    Client.SuggestedProviderId,
    Client.SenderIdCount,
    Client.IsAutoEventWish,
    Client.eDefaultLanguage,
    Client.IsZalnerioClient,
    Client.IsSMSClient,
    Client.IsBooksClient,
    Client.eStatus
ORDER BY Client.eStatus, Client.ClientName

--SELECT 
--	#SM.*,
--	(Select Count(1) From #SM) TotalRecord
--FROM #SM

--WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
--	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
    
--ORDER BY Client.eStatus, Client.ClientName, Country.CountryName, State.StateName, City.CityName, Area.AreaName
";
            return Qry;
        }


        public static string qry_Client_Reminder()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_Client_Reminder
SELECT
    Client.ClientId,
    Client.ClientName,
    Client.ReminderDate,
    Client.RemindNote

From Client
WHERE
		(@FromReminderDate  IS NULL OR Client.ReminderDate  >= @FromReminderDate)
    AND (@ToReminderDate    IS NULL OR Client.ReminderDate  <= @ToReminderDate)
	AND (@eStatus			IS NULL OR Client.eStatus		= @eStatus)
";
            return Qry;
        }

        #endregion Client End ////////////////////////////


        #region Country Start ////////////////////////////

        public static string qry_Country()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_Country

SELECT ROW_NUMBER() OVER (ORDER BY Country.eStatus, Country.CountryName) as RowIndex,
    Country.CountryId,
    Country.CountryName,
    Country.CountryCode,
    Country.CurrencyCode,
    Country.Description,
    Country.eStatus

INTO #SM
From Country

WHERE
    (@CountryId	            IS NULL OR Country.CountryId    = @CountryId)
AND (@CountryName		    IS NULL OR Country.CountryName  = @CountryName)

AND	(@MasterSearch		    IS NULL OR REPLACE(Country.CountryName,' ','')	LIKE '%' + REPLACE(@MasterSearch,' ','') +'%'
                                    OR REPLACE(Country.Description,' ','')	LIKE '%' + REPLACE(@MasterSearch,' ','') +'%')

AND (@eStatus			    IS NULL OR Country.eStatus      = @eStatus)
AND	(@eStatusNot		    IS NULL OR Country.eStatus      <> @eStatusNot)

Group By
    Country.CountryId,
    Country.CountryName,
    Country.CountryCode,
    Country.CurrencyCode,
    Country.Description,
    Country.eStatus

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
";
            // The second SELECT has no ORDER BY, so RowIndex rather than the position of a row
            // carries the intended order.
            return Qry;
        }

        #endregion Country End ////////////////////////////


        #region State Start ////////////////////////////

        public static string qry_State()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_State
SELECT ROW_NUMBER() OVER (ORDER BY State.eStatus, Country.CountryName, State.StateName) as RowIndex,

State.StateId,
State.StateName,
State.Description,
State.eStatus,

State.StateName + ' (' + Country.CountryName + ')' as FullStateName,

Country.CountryName,
Country.CountryId

INTO #SM
From State
    INNER JOIN Country Country ON Country.CountryId = State.CountryId      
        
WHERE
		(@StateId	            IS NULL OR State.StateId	        = @StateId)
	AND	(@CountryId	            IS NULL OR Country.CountryId	    = @CountryId)
	AND (@StateName		        IS NULL OR State.StateName	        = @StateName)
    AND (@CountryName		    IS NULL OR Country.CountryName	    = @CountryName)

    AND	(@MasterSearch		    IS NULL OR REPLACE(State.StateName,' ','')	        LIKE '%' + REPLACE(@MasterSearch,' ','') +'%'
                                        OR REPLACE(State.Description,' ','')        LIKE '%' + REPLACE(@MasterSearch,' ','') +'%'
                                        OR REPLACE(Country.CountryName,' ','')      LIKE '%' + REPLACE(@MasterSearch,' ','') +'%'
                                        OR REPLACE(Country.Description,' ','')      LIKE '%' + REPLACE(@MasterSearch,' ','') +'%')

	AND (@eStatus			    IS NULL OR State.eStatus			= @eStatus)
    AND	(@eStatusNot		    IS NULL OR State.eStatus      	    <> @eStatusNot)

Group By
    State.StateId,
    State.StateName,
    State.Description,
    State.eStatus,

    Country.CountryName,
    Country.CountryId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
";
            return Qry;
        }

        #endregion State End ////////////////////////////


        #region City Start ////////////////////////////

        public static string qry_City()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_City
   
SELECT ROW_NUMBER() OVER (ORDER BY Country.CountryName, State.StateName, City.CityName) as RowIndex,

City.CityId,
City.CityName,
City.eStatus,
City.CityName + ' (' + State.StateName + ', ' + Country.CountryName + ')' as FullCityName,
State.StateName,
State.StateId,
State.StateName + ' (' + Country.CountryName + ')' as FullStateName,
Country.CountryName,
Country.CountryId

INTO #SM
From City
    INNER JOIN State ON State.StateId = City.StateId
    INNER JOIN Country ON Country.CountryId = State.CountryId      
WHERE
		(@CityId	            IS NULL OR City.CityId	            = @CityId)
    AND (@StateId	            IS NULL OR State.StateId	        = @StateId)
    AND (@CountryId	            IS NULL OR Country.CountryId	            = @CountryId)

	AND (@CityName		        IS NULL OR City.CityName	        = @CityName)
    AND (@StateName		        IS NULL OR State.StateName	        = @StateName)
    AND (@CountryName		    IS NULL OR Country.CountryName	        = @CountryName)
	AND (@eStatus			    IS NULL OR City.eStatus			= @eStatus)
    AND	(@eStatusNot		    IS NULL OR City.eStatus      	    <> @eStatusNot)
    AND	(@MasterSearch		    IS NULL OR City.CityName	        LIKE '%' + @MasterSearch +'%'
										OR State.StateName	        LIKE '%' + @MasterSearch +'%'
										OR Country.CountryName	    LIKE '%' + @MasterSearch +'%')

Group By
	City.CityId,
	City.CityName,
	City.eStatus,
	State.StateName,
	State.StateId,
	Country.CountryName,
	Country.CountryId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
";
            return Qry;
        }

        #endregion City End ////////////////////////////


        #region Area Start ////////////////////////////

        public static string qry_Area()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_Area
	SELECT ROW_NUMBER() OVER (ORDER BY Country.CountryName, State.StateName, City.CityName, Area.AreaName) as RowIndex,

    Area.AreaId,
    Area.AreaName,
    Area.Pincode,
    Area.eStatus,
    Area.AreaName + ' (' + City.CityName + ', ' + State.StateName + ', ' + Country.CountryName + ')' as FullAreaName,
    City.CityName,
    City.CityName + ' (' + State.StateName + ', ' + Country.CountryName + ')' as FullCityName,
    City.CityId,
    State.StateName,
    State.StateName + ' (' + Country.CountryName + ')' as FullStateName,
    State.StateId,
    Country.CountryName,
    Country.CountryId

INTO #SM
From Area
    INNER JOIN City ON City.CityId = Area.CityId
    INNER JOIN State ON State.StateId = City.StateId
    INNER JOIN Country ON Country.CountryId = State.CountryId
        
WHERE
		(@AreaId	            IS NULL OR Area.AreaId	            = @AreaId)
	AND	(@CityId	            IS NULL OR City.CityId	            = @CityId)
    AND (@StateId	            IS NULL OR State.StateId	        = @StateId)
    AND (@CountryId	            IS NULL OR Country.CountryId	            = @CountryId)

	AND (@AreaName		        IS NULL OR Area.AreaName	        = @AreaName)
    AND (@CityName		        IS NULL OR City.CityName	        = @CityName)
    AND (@StateName		        IS NULL OR State.StateName	        = @StateName)
    AND (@CountryName		    IS NULL OR Country.CountryName	        = @CountryName)


	AND (@Pincode			    IS NULL OR Area.Pincode			= @Pincode)
	AND (@eStatus			    IS NULL OR Area.eStatus			= @eStatus)
    AND	(@eStatusNot		    IS NULL OR Area.eStatus      	    <> @eStatusNot)
    AND	(@MasterSearch		    IS NULL OR Area.AreaName	        LIKE '%' + @MasterSearch +'%'
										OR City.CityName	        LIKE '%' + @MasterSearch +'%'
										OR State.StateName	        LIKE '%' + @MasterSearch +'%'
										OR Area.Pincode				LIKE '%' + @MasterSearch +'%')


Group By
    Area.AreaId,
    Area.AreaName,
    Area.Pincode,
    Area.eStatus,
    City.CityName,
    City.CityId,
    State.StateName,
    State.StateId,
    Country.CountryName,
    Country.CountryId

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)
";
            return Qry;
        }

        #endregion Area End ////////////////////////////


        #region Contacts Start ////////////////////////////

        public static string qry_Contacts()
        {
            string Qry = string.Empty;

            Qry=@"
--qry_Contacts
IF @Limit IS NULL OR @Limit = 0
SET @Limit = 2147483647

Select TOP(cast(@Limit as int))
Contacts.*

From Contacts
        
WHERE
		(@ContactId	            IS NULL OR Contacts.ContactId	            = @ContactId)
	AND	(@ParentId	            IS NULL OR Contacts.ParentId	            = @ParentId)
    AND (@eParentType	            IS NULL OR Contacts.eParentType	        = @eParentType)
    AND (@eContactType	            IS NULL OR Contacts.eContactType	            = @eContactType)

	AND (@ContactName		        IS NULL OR Contacts.ContactName	        = @ContactName)
    AND (@ContactText		        IS NULL OR Contacts.ContactText	        = @ContactText)

    AND (@ContactNameLike		        IS NULL OR Contacts.ContactName	        LIKE '%' + @ContactNameLike +'%')
    AND (@ContactTextLike		        IS NULL OR Contacts.ContactText	        LIKE '%' + @ContactTextLike +'%')

    AND	(@MasterSearch		    IS NULL OR Contacts.ContactName	        LIKE '%' + @MasterSearch +'%'
                                        OR Contacts.ContactText	        LIKE '%' + @MasterSearch +'%')
    --ORDER BY Contacts.ContactName, Contacts.ContactText
";
            return Qry;
        }

        #endregion Contacts End ////////////////////////////

        #region Logins Start ////////////////////////////

        public static string qry_Logins()
        {
            string Qry = string.Empty;

            Qry = @"
--qry_Logins
SELECT 
    Logins.Password,
    Logins.PwdSalt,

	Client.ClientId

From Logins
	INNER Join Client On Client.ClientId = Logins.ClientId
	
Where	
    (@ClientId  IS NULL OR Client.ClientId = @ClientId)
AND (@Username	IS NULL OR Logins.Username = @Username)
AND (@eStatus	IS NULL OR Client.eStatus  = @eStatus)
";

            return Qry;
        }

        #endregion Logins End ////////////////////////////
    }

    
}
