/*
 * Holds a paged list of picklists. Picklists wraps a Picklist list with its PageContext, and each
 * Picklist records number, date, status, assignee, warehouse, total picking quantity and line
 * items.
 */
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class Picklists
	{
		public string ModuleName = "picklists";

		public string ObjectName = "picklists";

		/// <summary>
		/// Starts picklists as an empty list, so a new instance can be enumerated before data
		/// arrives.
		/// </summary>
		public Picklists()
		{
			picklists = new List<Picklist>();
		}

		public string ErrorMessage { get; set; }

		public List<Picklist> picklists { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Picklist
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string picklist_id { get; set; }

		public string picklist_number { get; set; }

		public string date { get; set; }

		public string notes { get; set; }

		public string status { get; set; }

		public string assignee_id { get; set; }

		public string assignee_name { get; set; }

		public string warehouse_id { get; set; }

		public string warehouse_name { get; set; }

		/// <summary>
		/// Plain double, so an unset total reads as 0.
		/// </summary>
		public double total_picking_quantity { get; set; }

		public List<LineItem> line_items { get; set; }

		/// <summary>
		/// JsonIgnore keeps ModuleName and ObjectName out of Json.NET output and input; Json.NET
		/// otherwise includes public fields by default.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public string ModuleName = "picklists";

		[Newtonsoft.Json.JsonIgnore()]
		public string ObjectName = "picklist";
	}
}
