using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using JalviNo.Tests.WebApi;
using Xunit;

namespace JalviNo.Tests.Site.Phone
{
    /// <summary>
    /// Every PhoneWeb2 master and page has its markup beside its code-behind: the markup names its class, a page sits
    /// in a master whose class declares each placeholder it fills, a master holds each control its class declares;
    /// and every Web API action that a page's script calls is answered through the site's routes and reads each name the page sends it.
    /// </summary>
    [Collection("Site")]
    public class PhoneMarkupTests
    {
        private static string[] Declared(Type type, Type controlType)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => controlType.IsAssignableFrom(f.FieldType)).Select(f => f.Name).ToArray();
        }

        [Fact]
        public void EveryMasterAndPageHasItsMarkupInItsMaster()
        {
            var classes = PhoneMarkup.Classes().ToList();
            Assert.Equal(62, classes.Count);
            foreach (Type type in classes)
            {
                string file = PhoneMarkup.FileOf(type);
                Assert.True(file != null, type.FullName + " has no markup");
                string markup = File.ReadAllText(file);
                Assert.Contains("Inherits=\"" + type.FullName + "\"", markup);
                var serverIds = Regex.Matches(markup, @"<[^>]*\brunat=""server""[^>]*>").Cast<Match>().Select(m => PhoneMarkup.Attr(m.Value, "ID")).ToList();
                if (typeof(MasterPage).IsAssignableFrom(type))
                {
                    Assert.Empty(Declared(type, typeof(Control)).Except(serverIds));
                    continue;
                }
                string masterFile = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), PhoneMarkup.Attr(markup, "MasterPageFile")));
                Assert.True(File.Exists(masterFile), type.Name + ": " + masterFile);
                string masterClass = PhoneMarkup.Attr(File.ReadAllText(masterFile), "Inherits");
                Type master = classes.Single(c => c.FullName == masterClass);
                var filled = Regex.Matches(markup, @"<asp:Content\b[^>]*>").Cast<Match>().Select(m => PhoneMarkup.Attr(m.Value, "ContentPlaceHolderID")).ToList();
                Assert.NotEmpty(filled);
                Assert.Empty(filled.Except(Declared(master, typeof(ContentPlaceHolder))));
                // a page runs its calls through m.js (a sheet query page has none: no endpoint lists sheets), a menu page links to the pages of its menu
                var links = Regex.Matches(markup, @"<a href=""([^""]+)""").Cast<Match>().Select(m => Path.Combine(Path.GetDirectoryName(file), m.Groups[1].Value)).ToList();
                Assert.True(markup.Contains("data-api=") == markup.Contains("M."), type.Name);
                Assert.All(links, link => Assert.True(File.Exists(link), link));
            }
        }

        [Fact]
        public void EveryActionThatAPageCallsIsAnswered()
        {
            ApiLogin.As("P22OP", "0000", "0");
            int calls = 0;
            foreach (Type type in PhoneMarkup.Classes().Where(t => typeof(Page).IsAssignableFrom(t)))
            {
                foreach (var call in PhoneMarkup.Calls(File.ReadAllText(PhoneMarkup.FileOf(type)), name => name.EndsWith("date") ? "2032-03-05" : name == "monthDesc" ? "2032-03" : "P22"))
                {
                    // ApiRoutes.Send fails on anything but a JSON answer of the action (a wrong controller or action is a 404)
                    Assert.NotNull(ApiRoutes.Post(call.Item1, call.Item2.ToString()));
                    Assert.Empty(call.Item2.Properties().Select(p => p.Name).Except(PhoneMarkup.NamesReadBy(call.Item1)).Select(name => type.Name + " sends " + call.Item1 + " " + name));
                    calls++;
                }
            }
            Assert.True(calls >= 58, calls.ToString());
        }
    }
}
