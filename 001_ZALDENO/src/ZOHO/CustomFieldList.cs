using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// The custom fields configured for an entity (GET settings/fields?entity=...).
	/// </summary>
	public class CustomFieldList
	{
		public string ModuleName = "settings/fields";

		public string ObjectName = "fields";

		public CustomFieldList()
		{
			fields = new List<CustomField>();
		}

		public string ErrorMessage { get; set; }

		public List<CustomField> fields { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// A custom field and its value on a record. The value is whatever JSON type Zoho sends
	/// (text, number or true/false).
	/// </summary>
	public class CustomField
	{
		public int index { get; set; }
		public string label { get; set; }
		public string placeholder { get; set; }
		public string field_name_formatted { get; set; }
		public bool is_active { get; set; }
		public object value { get; set; }
		public string value_formatted { get; set; }
		public List<string> lstvalues { get; set; }
	}

	/// <summary>
	/// Custom field values keyed by their api names ("cf_...").
	/// </summary>
	public class CustomFieldHash : Dictionary<string, object>
	{
	}
}
