using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.Tests.Site
{
    /// <summary>
    /// Drives pages outside the web host: a request context for a page path, the page's controls set
    /// as the markup would, its handlers called directly, and the logged-in operator set up by the test.
    /// </summary>
    public static class SiteHarness
    {
        public static readonly string SiteRoot = FindSiteRoot();

        private static readonly FieldInfo ConfigSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
        private static readonly object TestConfig;

        static SiteHarness()
        {
            System.Configuration.ConfigurationManager.GetSection("connectionStrings");
            TestConfig = ConfigSystem == null ? null : ConfigSystem.GetValue(null);
            new Page().Dispose();
            KeepConfig();
        }

        /// <summary>
        /// System.Web, once started outside a web host, swaps the configuration system for one that finds
        /// no settings; the test process's own settings are put back after each step that may start it.
        /// </summary>
        public static void KeepConfig()
        {
            if (TestConfig != null && !ReferenceEquals(ConfigSystem.GetValue(null), TestConfig))
            {
                ConfigSystem.SetValue(null, TestConfig);
            }
        }

        /// <summary>A request for the page at the site root, with the site's virtual path set as the host sets it.</summary>
        public static void Request(string pageName, string query = "")
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(
                new HttpRequest(pageName, "http://127.0.0.1:8080/" + pageName + (query.Length > 0 ? "?" + query : ""), query),
                new HttpResponse(new StringWriter()));
            KeepConfig();
        }

        /// <summary>The logged-in operator, as the login leaves it.</summary>
        /// <summary>No request context: the login's handler needs none.</summary>
        public static void NoRequest()
        {
            HttpContext.Current = null;
        }

        public static GVar LogIn(string operId = "1001", string branchNo = "0000")
        {
            var gvar = new GVar { OperId = operId, OperName = "测试" + operId, LoginBranchNo = branchNo, TradeType = "0", LocalMac = "1" };
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = gvar;
            return gvar;
        }

        public static void LogOut()
        {
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = null;
        }

        /// <summary>Joins the page to the current request, as the host does before the page runs.</summary>
        public static T Attach<T>(T page) where T : Page
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return page;
            }
            foreach (var pair in new[] { Tuple.Create("_context", (object)context), Tuple.Create("_request", (object)context.Request), Tuple.Create("_response", (object)context.Response) })
            {
                typeof(Page).GetField(pair.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, pair.Item2);
            }
            KeepConfig();
            return page;
        }

        /// <summary>Creates the page, joined to the current request, and each field-declared control that the markup would create.</summary>
        public static T NewPage<T>() where T : Page, new()
        {
            var page = Attach(new T());
            for (Type t = typeof(T); t != null && t != typeof(Page); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Control).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(page) == null
                        && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var control = (Control)Activator.CreateInstance(f.FieldType);
                        control.ID = f.Name;
                        page.Controls.Add(control);
                        f.SetValue(page, control);
                    }
                }
            }
            KeepConfig();
            return page;
        }

        public static TField Get<TField>(object page, string field)
        {
            return (TField)Find(page.GetType(), field).GetValue(page);
        }

        /// <summary>Calls a handler or method of the page by name.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    try
                    {
                        return m.Invoke(m.IsStatic ? null : target, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        throw;
                    }
                    finally
                    {
                        KeepConfig();
                    }
                }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>True when a startup script whose text contains the fragment was registered on the page.</summary>
        public static bool ScriptContains(Page page, string fragment)
        {
            object manager = page.ClientScript;
            foreach (FieldInfo f in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object value = f.GetValue(manager);
                if (value != null && f.Name.ToLower().Contains("startup") && Dump(value).Contains(fragment))
                {
                    return true;
                }
            }
            return false;
        }

        private static string Dump(object value)
        {
            var sb = new System.Text.StringBuilder();
            if (value is System.Collections.IDictionary dict)
            {
                foreach (System.Collections.DictionaryEntry e in dict)
                {
                    sb.Append(Dump(e.Value));
                }
            }
            else if (value is System.Collections.IEnumerable list && !(value is string))
            {
                foreach (object o in list)
                {
                    sb.Append(Dump(o));
                }
            }
            else
            {
                // Mono keeps the scripts as a linked list of entries (each with its Next entry).
                for (object entry = value; entry != null; entry = entry.GetType().GetField("Next", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(entry))
                {
                    sb.Append(entry);
                    foreach (FieldInfo f in entry.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        if (f.FieldType == typeof(string))
                        {
                            sb.Append(f.GetValue(entry));
                        }
                    }
                }
            }
            return sb.ToString();
        }

        private static FieldInfo Find(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, field);
        }

        private static string FindSiteRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "004_JalviNo", "src")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(dir ?? ".", "004_JalviNo", "src");
        }
    }
}
