/*
 * Zoho categories are held in two shapes: CategoryList holds a page of Category items with a
 * paging block, and each Category names its parent by parent_category_id. ModuleName and
 * ObjectName are plural on the list and singular on an item.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class CategoryList
	{
		public string ModuleName = "categories";

		public string ObjectName = "categories";

		/// <summary>
		/// Starts empty, so the list is never null on a new instance.
		/// </summary>
		public CategoryList()
		{
			categories = new List<Category>();
		}

		public string ErrorMessage { get; set; }

		public List<Category> categories { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Category
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string category_id { get; set; }
		public string name { get; set; }
		public string parent_category_id { get; set; }

		public string ModuleName = "categories";

		public string ObjectName = "category";
	}
}
