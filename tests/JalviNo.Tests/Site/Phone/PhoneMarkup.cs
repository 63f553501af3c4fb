using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Controllers;
using JalviNo.CalteNo.WebApi;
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

        private static readonly Dictionary<string, HashSet<string>> ActionNames = new Dictionary<string, HashSet<string>>();
        private static ILookup<Tuple<Module, int>, MethodInfo> overrides;

        /// <summary>
        /// The strings that the code an action (controller/action, as the routes find it) runs names: the string literals of its
        /// method and of every method of the program that it calls, overrides included. A field that the action reads, itself
        /// (data["name"]) or in the service it hands the body on to, is named there. The IL is scanned for the ldstr, call,
        /// callvirt and newobj opcodes; a match inside another instruction's operand only adds a name.
        /// </summary>
        public static HashSet<string> NamesReadBy(string action)
        {
            if (ActionNames.TryGetValue(action, out HashSet<string> names))
            {
                return names;
            }
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            string[] route = action.Split('/');
            HttpControllerDescriptor controller = config.Services.GetHttpControllerSelector().GetControllerMapping()[route[0]];
            var start = (ReflectedHttpActionDescriptor)config.Services.GetActionSelector().GetActionMapping(controller)[route[1]].Single();
            Func<Assembly, bool> program = a => a.GetName().Name.StartsWith("JalviNo.CalteNo");
            overrides = overrides ?? AppDomain.CurrentDomain.GetAssemblies().Where(program).SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .ToLookup(m => Tuple.Create(m.GetBaseDefinition().Module, m.GetBaseDefinition().MetadataToken));
            names = new HashSet<string>();
            var seen = new HashSet<MethodBase>();
            var todo = new Stack<MethodBase>(new[] { start.MethodInfo });
            while (todo.Count > 0)
            {
                MethodBase method = todo.Pop();
                byte[] il = method.GetMethodBody()?.GetILAsByteArray();
                if (!seen.Add(method) || il == null)
                {
                    continue;
                }
                Type[] typeArgs = method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
                Type[] methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
                for (int i = 0; i + 4 < il.Length; i++)
                {
                    int token = BitConverter.ToInt32(il, i + 1);
                    try
                    {
                        if (il[i] == 0x72 && il[i + 4] == 0x70)
                        {
                            names.Add(method.Module.ResolveString(token));
                        }
                        else if ((il[i] == 0x28 || il[i] == 0x6F || il[i] == 0x73) && new byte[] { 0x06, 0x0A, 0x2B }.Contains(il[i + 4]))
                        {
                            MethodBase callee = method.Module.ResolveMethod(token, typeArgs, methodArgs);
                            if (program(callee.Module.Assembly))
                            {
                                todo.Push(callee);
                                MethodInfo root = (callee as MethodInfo)?.GetBaseDefinition();
                                foreach (MethodInfo over in root != null && root.IsVirtual ? overrides[Tuple.Create(root.Module, root.MetadataToken)] : Enumerable.Empty<MethodInfo>())
                                {
                                    todo.Push(over);
                                }
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // bytes inside an operand that only look like a token
                    }
                }
            }
            return ActionNames[action] = names;
        }
    }
}
