using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Hosting;
using EVMETOR.ISHOP4.WEBSERVICE;
using ICSharpCode.SharpZipLib.Zip;
using JalviNo.CalteNo.Common;
using JalviNo.Tests.Site;
using Xunit;

namespace JalviNo.Tests.PosDownload
{
    /// <summary>
    /// The download service on a request at the site root, as the host runs it, and the packages it leaves in
    /// ~/webservice/zip opened as a till opens them.
    /// </summary>
    internal static class DownloadHarness
    {
        /// <summary>A request whose host maps virtual paths onto the site root (Mono's own needs a hosted domain).</summary>
        private sealed class SiteRequest : SimpleWorkerRequest
        {
            public SiteRequest(string page) : base("/", Root + Path.DirectorySeparatorChar, page, "", new StringWriter())
            {
            }

            public override string MapPath(string path)
            {
                return Path.Combine(Root, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            }
        }

        /// <summary>The site's root for this test run: a folder of its own, so that packages stay out of the tree.</summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "jalvino-d13-site");

        public static readonly string ZipFold = Path.Combine(Root, "webservice", "zip");

        /// <summary>The service on a request that maps virtual paths onto the site root, as the host's request does.</summary>
        public static DownloadService NewService()
        {
            Directory.CreateDirectory(Root);
            AppDomain.CurrentDomain.SetData(".appPath", Root + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new SiteRequest("DownloadService.asmx"));
            SiteHarness.KeepConfig();
            return new DownloadService();
        }

        /// <summary>The package named by a download's answer (MD5 + name), its MD5 checked, its tables by name.</summary>
        public static Dictionary<string, DataTable> Open(string answer)
        {
            Assert.True(answer.Length > 32, "no package: " + answer);
            string path = Path.Combine(ZipFold, answer.Substring(32));
            Assert.Equal(FileOper.GetFileMD5(path), answer.Substring(0, 32));
            var tables = new Dictionary<string, DataTable>();
            using (var zip = new ZipFile(path))
            {
                foreach (ZipEntry entry in zip)
                {
                    var dt = new DataTable();
                    using (Stream s = zip.GetInputStream(entry))
                    {
                        dt.ReadXml(s);
                    }
                    tables[Path.GetFileNameWithoutExtension(entry.Name)] = dt;
                }
            }
            return tables;
        }

        /// <summary>The packages a test made removed, and the site root put back where the other tests have it.</summary>
        public static void DeletePackages(string prefix)
        {
            AppDomain.CurrentDomain.SetData(".appPath", SiteHarness.SiteRoot + Path.DirectorySeparatorChar);
            if (Directory.Exists(ZipFold))
            {
                foreach (string f in Directory.GetFiles(ZipFold, prefix + "*"))
                {
                    File.Delete(f);
                }
            }
        }
    }
}
