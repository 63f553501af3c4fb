using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site
{
    /// <summary>
    /// Base of the settings-page tests: a logged-in operator of its own (whose log rows it counts), pages opened and
    /// saved through their own handlers, and the system values (t_sys_system) put back as they were afterwards.
    /// </summary>
    [Collection("Site")]
    public abstract class SettingsPage : IDisposable
    {
        protected const string OperId = "T5S1";
        private readonly Dictionary<string, string> _before = SystemValues();

        static SettingsPage()
        {
            // RightModule reads the site's NoRightPage setting and PubClass's DES helper its DesKey; the test process's
            // configuration (Mono's client configuration, whose app settings are rebuilt on each read) gets them from the
            // site's Web.config.
            foreach (string key in new[] { "NoRightPage", "DesKey" })
            {
                if (System.Configuration.ConfigurationManager.AppSettings[key] != null)
                {
                    continue;
                }
                var web = new System.Xml.XmlDocument();
                web.Load(System.IO.Path.Combine(SiteHarness.SiteRoot, "Web.config"));
                object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var config = (System.Configuration.Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
                ((System.Configuration.AppSettingsSection)config.GetSection("appSettings")).Settings.Add(key,
                    web.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']/@value").Value);
            }
        }

        protected SettingsPage()
        {
            // The site's physical root, as the host sets it, for the pages' Server.MapPath.
            AppDomain.CurrentDomain.SetData(".appPath", SiteHarness.SiteRoot + System.IO.Path.DirectorySeparatorChar);
            Exec("DELETE FROM t_sys_operator_log WHERE oper_id = @id", P("@id", OperId));
        }

        public virtual void Dispose()
        {
            Dictionary<string, string> after = SystemValues();
            foreach (var pair in after.Where(a => !_before.ContainsKey(a.Key)))
            {
                Exec("DELETE FROM t_sys_system WHERE sys_var_id = @id", P("@id", pair.Key));
            }
            foreach (var pair in _before.Where(b => !after.ContainsKey(b.Key) || after[b.Key] != b.Value))
            {
                Exec("DELETE FROM t_sys_system WHERE sys_var_id = @id", P("@id", pair.Key));
                Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES (@id, @id, @v)", P("@id", pair.Key), P("@v", (object)pair.Value ?? DBNull.Value));
            }
            Exec("DELETE FROM t_sys_operator_log WHERE oper_id = @id", P("@id", OperId));
            SiteHarness.LogOut();
            SiteHarness.KeepConfig();
        }

        private static Dictionary<string, string> SystemValues()
        {
            return Query("SELECT sys_var_id, sys_var_value FROM t_sys_system").Rows.Cast<DataRow>()
                .ToDictionary(r => r[0].ToString(), r => r[1] == DBNull.Value ? null : r[1].ToString());
        }

        /// <summary>The page as a first (GET) request of the logged-in operator runs it: controls created, Page_Load called.</summary>
        protected static T Open<T>(string pageName, Action<T> markup = null, string query = "menuId=T5") where T : Page, new()
        {
            SiteHarness.Request(pageName, query);
            SiteHarness.LogIn(OperId);
            T page = NewPage<T>();
            markup?.Invoke(page);
            SiteHarness.Call(page, "Page_Load", page, EventArgs.Empty);
            return page;
        }

        /// <summary>
        /// The page behind RightModule for a menu whose grant1 ("modify") governs the save button: the operator's grant row
        /// is seeded, the button's Click wired to the handler as the markup wires it, RightModule's PreLoad run, and the
        /// button clicked. Returns the button.
        /// </summary>
        protected static Button ClickAfterRights<T>(string pageName, string grant1, string button = "btnSave", string handler = "btnSave_Click") where T : Page, new()
        {
            const string menuId = "T5G";
            Exec("DELETE FROM t_sys_oper_grant WHERE oper_id = @o AND menu_id = @m", P("@o", OperId), P("@m", menuId));
            Exec("DELETE FROM t_sys_menu_buttons WHERE menu_id = @m", P("@m", menuId));
            Exec("INSERT INTO t_sys_oper_grant (oper_id, menu_id, grant0, grant1) VALUES (@o, @m, '1', @g)", P("@o", OperId), P("@m", menuId), P("@g", grant1));
            Exec("INSERT INTO t_sys_menu_buttons (menu_id, grant_id, buttons) VALUES (@m, '1', @b)", P("@m", menuId), P("@b", button));
            SiteHarness.Request(pageName, "menuId=" + menuId);
            SiteHarness.LogIn(OperId);
            T page = NewPage<T>();
            Button btn = SiteHarness.Get<Button>(page, button);
            btn.Click += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), page, handler);
            SiteHarness.Call(new RightModule(), "newPage_PreLoad", page, EventArgs.Empty);
            SiteHarness.Call(btn, "OnClick", EventArgs.Empty);
            Exec("DELETE FROM t_sys_oper_grant WHERE oper_id = @o AND menu_id = @m", P("@o", OperId), P("@m", menuId));
            Exec("DELETE FROM t_sys_menu_buttons WHERE menu_id = @m", P("@m", menuId));
            return btn;
        }

        /// <summary>The page with its controls and the server form that the markup puts around them (Focus needs it).</summary>
        protected static T NewPage<T>() where T : Page, new()
        {
            T page = SiteHarness.NewPage<T>();
            var form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            typeof(Page).GetField("_form", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, form);
            return page;
        }

        protected static void Click(Page page, string handler = "btnSave_Click")
        {
            SiteHarness.Call(page, handler, page, EventArgs.Empty);
        }

        protected static TControl C<TControl>(Page page, string id)
        {
            return SiteHarness.Get<TControl>(page, id);
        }

        /// <summary>The list items that the markup gives a list control.</summary>
        protected static void Items(Page page, string id, params string[] values)
        {
            foreach (string value in values)
            {
                SiteHarness.Get<ListControl>(page, id).Items.Add(new ListItem(value, value));
            }
        }

        protected static string Sys(string id)
        {
            DataTable t = Query("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = @id", P("@id", id));
            return t.Rows.Count == 0 || t.Rows[0][0] == DBNull.Value ? null : t.Rows[0][0].ToString().Trim();
        }

        protected static void SetSys(string id, string value)
        {
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = @id", P("@id", id));
            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES (@id, @id, @v)", P("@id", id), P("@v", value));
        }

        /// <summary>Operator-log rows of the test's operator, as "trans_no|modify_values|description".</summary>
        protected static List<string> Log()
        {
            return Query("SELECT trans_no, modify_values, description FROM t_sys_operator_log WHERE oper_id = @id ORDER BY flow_id", P("@id", OperId))
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToList();
        }
    }
}
