// Stands in for Microsoft.Reporting.WebForms.ReportParameter of the ReportViewer library (not served by any
// package registry): a named report parameter with its values.
using System;
using System.Collections.Specialized;

namespace Microsoft.Reporting.WebForms
{
    [Serializable]
    public sealed class ReportParameter
    {
        public ReportParameter()
        {
            Values = new StringCollection();
            Visible = true;
        }

        public ReportParameter(string name) : this()
        {
            Name = name;
        }

        public ReportParameter(string name, string value) : this(name)
        {
            Values.Add(value);
        }

        public ReportParameter(string name, string[] values) : this(name)
        {
            Values.AddRange(values);
        }

        public ReportParameter(string name, string value, bool visible) : this(name, value)
        {
            Visible = visible;
        }

        public string Name { get; set; }

        public StringCollection Values { get; private set; }

        public bool Visible { get; set; }
    }
}
