using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace JalviNo.Tests.Site.Phone
{
    /// <summary>
    /// The mobile pages' markup as the site holds it: the file beside each PhoneWeb2 class, and the Web API calls its
    /// script makes (each element with data-api posts the named fields inside it, as Scripts/m.js does).
    /// </summary>
    public static class PhoneMarkup
    {
        public const string Namespace = "JalviNo.CalteNo.Web.PhoneWeb2";

        public static IEnumerable<Type> Classes()
        {
            return typeof(JalviNo.CalteNo.Web.PhoneWeb2.MStandard).Assembly.GetTypes()
                .Where(t => t.Namespace != null && t.Namespace.StartsWith(Namespace) && typeof(System.Web.UI.TemplateControl).IsAssignableFrom(t));
        }

        /// <summary>The markup file beside the class's code-behind (Name.aspx, Name.Master or Name.master).</summary>
        public static string FileOf(Type type)
        {
            string dir = Path.Combine(SiteHarness.SiteRoot, Path.Combine(type.Namespace.Split('.')));
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == type.Name
                && new[] { ".aspx", ".master" }.Contains(Path.GetExtension(f).ToLowerInvariant()));
        }

        public static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, @"\b" + name + @"=(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[2].Value + m.Groups[3].Value : null;
        }

        /// <summary>Each call of the page: the action and the body of the named fields (their value, else the sample given; an empty one
        /// only from a text box), as m.js builds it.</summary>
        public static List<Tuple<string, JObject>> Calls(string markup, Func<string, string> sample)
        {
            var calls = new List<Tuple<string, JObject>>();
            var boxes = Regex.Matches(markup, @"<div\b[^>]*\bdata-api=""[^""]*""[^>]*>(.*?)</div>", RegexOptions.Singleline).Cast<Match>()
                .Concat(Regex.Matches(markup, @"<select\b[^>]*\bdata-api=""[^""]*""[^>]*>()").Cast<Match>());
            foreach (Match box in boxes)
            {
                string open = box.Value.Substring(0, box.Value.IndexOf('>') + 1);
                var body = JObject.Parse(Attr(open, "data-body") ?? "{}");
                foreach (Match field in Regex.Matches(box.Groups[1].Value, @"<(input|select)\b[^>]*\bname=""[^""]*""[^>]*>"))
                {
                    string name = Attr(field.Value, "name");
                    string value = Attr(field.Value, "value") ?? sample(name);
                    bool text = field.Groups[1].Value == "input" && (Attr(field.Value, "type") ?? "text") == "text";
                    if (!string.IsNullOrEmpty(value) || text)
                    {
                        body[name] = value;
                    }
                }
                if (Attr(open, "data-report") != null)
                {
                    body["rows"] = 100;
                    body["page"] = 1;
                    body["gridFlag"] = Attr(open, "data-api");
                }
                calls.Add(Tuple.Create(Attr(open, "data-api"), body));
            }
            return calls;
        }
    }
}
