/*
 * Holds a paged list of item serial numbers. SerialNumbersList wraps a SerialNumbers list with its
 * PageContext, and each entry has an id, the number and a status string.
 */
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class SerialNumbersList
	{
		/// <summary>
		/// Both classes here share the same ModuleName and ObjectName values, and ObjectName
		/// matches the list property name.
		/// </summary>
		public string ModuleName = "items/serialnumbers";

		public string ObjectName = "serial_numbers";

		public SerialNumbersList()
		{
			serial_numbers = new List<SerialNumbers>();
		}

		public List<SerialNumbers> serial_numbers { get; set; }
		public PageContext page_context { get; set; }
	}

	public class SerialNumbers
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string serialnumber_id { get; set; }

		public string serialnumber { get; set; }

		public string status { get; set; }

		public string ModuleName = "items/serialnumbers";

		public string ObjectName = "serial_numbers";
	}
}
