using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALDENO
{
    /// <summary>
    /// Names the table a model class maps to. HasAutoID says the table assigns the row id itself,
    /// so DX.Insert reads it back through @IDENTITY and returns it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModelAttribute : Attribute
    {
        public string TableName { get; set; }

        public bool HasAutoID { get; set; }

        public ModelAttribute(string TableName, bool HasAutoID)
        {
            this.TableName = TableName;
            this.HasAutoID = HasAutoID;
        }
    }

    /// <summary>
    /// Names the column a model property maps to and the operations that use it. The operations
    /// are given as one string of names joined by "-", e.g. "identity-select-delete-update":
    /// identity (the row key, used as the WHERE of an update), insert, select, delete and update.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ModelPropertyAttribute : Attribute
    {
        public string ParameterName { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsInsertParameter { get; set; }

        public bool IsSelectParameter { get; set; }

        public bool IsUpdateParameter { get; set; }

        public bool IsDeleteParameter { get; set; }

        public ModelPropertyAttribute(string ParameterName, string Operations)
        {
            this.ParameterName = ParameterName;

            List<string> lstOperation = (Operations ?? string.Empty).ToLower().Split('-').Select(o => o.Trim()).ToList();
            IsIdentity = lstOperation.Contains("identity");
            IsInsertParameter = lstOperation.Contains("insert");
            IsSelectParameter = lstOperation.Contains("select");
            IsUpdateParameter = lstOperation.Contains("update");
            IsDeleteParameter = lstOperation.Contains("delete");
        }
    }

    /// <summary>
    /// Marks a class as a table model handled by DX.
    /// </summary>
    public interface IModel
    {
    }

    /// <summary>
    /// Values that stand for "no value" in models whose properties are not nullable. DX writes a
    /// property holding one of them as DBNull.
    /// </summary>
    public static class NullValue
    {
        public static readonly DateTime datetimeNull = DateTime.MinValue;

        public static readonly TimeSpan timeNull = TimeSpan.MinValue;

        public const string stringNull = "\0";

        public const int intNull = int.MinValue;

        public const decimal decimalNull = decimal.MinValue;
    }
}
