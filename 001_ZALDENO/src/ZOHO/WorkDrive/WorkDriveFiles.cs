using System.Collections.Generic;

namespace ZALDENO.ZOHO.WorkDrive
{
	/// <summary>
	/// The files and folders inside a WorkDrive folder (GET files/{parent_id}/files), 50 a page.
	/// </summary>
	public class WorkDriveFileList
	{
		public string ModuleName = "files/{URLParentId}/{URLParentName}";

		public string ObjectName = "data";

		public WorkDriveFileList()
		{
			data = new List<WorkDriveFiles>();
		}

		public string ErrorMessage { get; set; }

		public List<WorkDriveFiles> data { get; set; }
	}

	/// <summary>
	/// A WorkDrive file or folder (type "files").
	/// </summary>
	public class WorkDriveFiles
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string id { get; set; }
		public string type { get; set; }
		public Attributes attributes { get; set; }

		public string ModuleName = "files";

		public string ObjectName = "data";
	}

	public class Attributes
	{
		public string name { get; set; }
		public string parent_id { get; set; }
	}

	/// <summary>
	/// Body of a folder create / rename: {"data":{"type":"files","attributes":{...}}}.
	/// </summary>
	public class WorkDriveCreateFolder
	{
		public WorkDriveFiles data { get; set; }
	}

	/// <summary>
	/// Answer of a file upload (POST upload).
	/// </summary>
	public class WorkDriveUploadFile
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public List<WorkDriveFiles> data { get; set; }

		public string ModuleName = "upload";

		public string ObjectName = "data";
	}
}
