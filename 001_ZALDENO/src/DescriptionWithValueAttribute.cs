using System;
using System.ComponentModel;

namespace ZALDENO
{
    /// <summary>
    /// A [Description] that carries up to three more values for an enum member, read by
    /// BU.GetEnumDescriptionValue (Index 1 = Value, 2 = Value2, 3 = Value3). For eModule, Value
    /// is the Zoho entity name (e.g. "invoice", so "invoice_number") and Value2 the prefix.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DescriptionWithValueAttribute : DescriptionAttribute
    {
        public DescriptionWithValueAttribute(string Description, string Value, string Value2 = "", string Value3 = "")
            : base(Description)
        {
            this.Value = Value;
            this.Value2 = Value2;
            this.Value3 = Value3;
        }

        public string Value { get; set; }

        public string Value2 { get; set; }

        public string Value3 { get; set; }
    }
}
