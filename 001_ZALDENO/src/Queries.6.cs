/*
 * Builds a two-statement SQL batch that pages through uploaded files with their client. The first
 * statement writes the filtered, grouped rows into the temp table #SM with a RowIndex, and the
 * second reads back the requested window plus TotalRecord, the count of all filtered rows.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_SMSFiles()
        {
            // With @FromRow 11 and @ToRow 20 only rows 11 to 20 come back, while TotalRecord still
            // holds the full filtered count. FullFileType labels FileType 1 to 5 and is NULL for
            // any other value.
            return @"
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSFiles.eStatus, Client.ClientName, SMSFiles.UploadTime DESC) END as RowIndex,
    
    SMSFiles.FilesId,
    SMSFiles.FileName,
    SMSFiles.FileShortCode,
    SMSFiles.FileExtention,
    SMSFiles.FileType,
    SMSFiles.UploadTime,
    SMSFiles.eStatus,
    SMSFiles.ViewCount,

    CASE WHEN SMSFiles.FileType = 1 THEN 'Video'
		 WHEN SMSFiles.FileType = 2 THEN 'Image' 
		 WHEN SMSFiles.FileType = 3 THEN 'Document' 
		 WHEN SMSFiles.FileType = 4 THEN 'Audio' 
		 WHEN SMSFiles.FileType = 5 THEN 'MicsMedia' END As FullFileType,
    	
    Client.ClientId,
    Client.ClientName

INTO #SM
From SMSFiles
	INNER JOIN Client   On Client.ClientId  = SMSFiles.ClientId
	
Where
		(@FilesId		IS NULL OR SMSFiles.FilesId	 = @FilesId)
    AND (@FileName		IS NULL OR SMSFiles.FileName = @FileName)
    AND (@FileNameLike  IS NULL OR SMSFiles.FileName LIKE '%' + @FileNameLike +'%')

    AND (@ClientId		IS NULL OR Client.ClientId	 = @ClientId)
    AND (@FileShortCode	IS NULL OR SMSFiles.FileShortCode = @FileShortCode)


    AND	(@MasterSearch	IS NULL OR SMSFiles.FileName  LIKE '%' + @MasterSearch +'%'
						    OR SMSFiles.FileShortCode LIKE '%' + @MasterSearch +'%'
						    OR SMSFiles.FileExtention LIKE '%' + @MasterSearch +'%'
                            OR Client.ClientName	  LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 		IS NULL OR SMSFiles.eStatus	  = @eStatus)
    AND (@eStatusNot 	IS NULL OR SMSFiles.eStatus	  <> @eStatusNot)

Group By
    SMSFiles.FilesId,
    SMSFiles.FileName,
    SMSFiles.FileShortCode,
    SMSFiles.FileExtention,
    SMSFiles.FileType,
    SMSFiles.UploadTime,
    SMSFiles.eStatus,
    SMSFiles.ViewCount,

    Client.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSFiles.eStatus, Client.ClientName, SMSFiles.UploadTime DESC
";
        }
    }
}
