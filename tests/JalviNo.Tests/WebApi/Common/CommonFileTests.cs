/*
 * Runs the file actions of CommonController inside a hand-built HttpContext whose site root is a
 * new temporary folder, so uploads and exports land where the test can read and then delete them.
 * The constructor points the AppDomain's .appPath at that folder and logs in an operator. Dispose
 * clears the context, restores .appPath to the harness site root, reapplies its config and deletes
 * the folder. Each request installs HttpContext.Current and calls KeepConfig before the controller
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using JalviNo.CalteNo.WebApi.Common;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace JalviNo.Tests.WebApi.Common
{
    /// <summary>
    /// The actions of api/Common that read the request's files and map site paths: the mobile upload to ~/Photo, the picture
    /// list and the error export to ~/ExportFiles. They run in a request whose site root is a fresh folder.
    /// </summary>
    [Collection("Site")]
    public class CommonFileTests : IDisposable
    {
        /// <summary>
        /// A Guid in the folder name gives each test instance its own folder, so runs never share
        /// files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "C16site" + Guid.NewGuid().ToString("N"));

        public CommonFileTests()
        {
            // Only ExportFiles is made here. The upload test finds its file under Photo/Item, so
            // the upload action makes that path itself.
            Directory.CreateDirectory(Path.Combine(_root, "ExportFiles"));
            // With these AppDomain values set, site paths such as ~/ map into the temp folder.
            AppDomain.CurrentDomain.SetData(".appPath", _root + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            ApiLogin.As("C16OP", "0000", "0");
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            // Restores the root the other Site tests expect before the folder is removed.
            AppDomain.CurrentDomain.SetData(".appPath", SiteHarness.SiteRoot + Path.DirectorySeparatorChar);
            SiteHarness.KeepConfig();
            Directory.Delete(_root, true);
        }

        /// <summary>A POST of a multipart form with one file, as a phone sends it.</summary>
        private class UploadRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// The whole multipart body is built once and reported as fully preloaded, so the
            /// request's files are parsed from _body; ReadEntityBody has nothing more to give and
            /// returns 0.
            /// </summary>
            private const string Boundary = "C16boundary";
            private readonly byte[] _body;

            public UploadRequest(string query, string fileName, string content) : base("api/Common/UpLoadFileMobbile", query, new StringWriter())
            {
                // The body is one part named file, with the given file name and text content,
                // closed by the boundary followed by two dashes.
                _body = Encoding.UTF8.GetBytes("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\n"
                    + "Content-Type: image/png\r\n\r\n" + content + "\r\n--" + Boundary + "--\r\n");
            }

            public override string GetHttpVerbName() => "POST";
            /// <summary>
            /// Only the content type and length are answered here; every other header falls back to
            /// SimpleWorkerRequest.
            /// </summary>
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? "multipart/form-data; boundary=" + Boundary : index == HeaderContentLength ? _body.Length.ToString() : base.GetKnownRequestHeader(index);
            public override byte[] GetPreloadedEntityBody() => _body;
            public override int GetPreloadedEntityBodyLength() => _body.Length;
            public override int GetTotalEntityBodyLength() => _body.Length;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override int ReadEntityBody(byte[] buffer, int size) => 0;
        }

        /// <summary>
        /// Installs a new context for each call, so each upload has its own request and file. The
        /// code and data checked later come from the result entry.
        /// </summary>
        private static JObject Upload(string query, string fileName)
        {
            HttpContext.Current = new HttpContext(new UploadRequest(query, fileName, "C16 picture"));
            SiteHarness.KeepConfig();
            return (JObject)new CommonController().UpLoadFileMobbile()["result"];
        }

        [Fact]
        public void AnUploadedPictureIsSavedUnderPhotoAndListed()
        {
            // Three cases: an allowed extension with a relate type saves and gives code 0; png
            // missing from the allowed list gives 22; no relateType gives 999.
            JObject saved = Upload("extension=png,jpg&relateType=Item", "shelf.png");
            JObject wrongType = Upload("extension=jpg&relateType=Item", "shelf.png");
            JObject noRelate = Upload("extension=png", "shelf.png");

            Assert.Equal(0, (int)saved["code"]);
            string url = (string)saved["data"];
            // The returned url is virtual, under ~/Photo/Item, and ends with the original name;
            // its last segment locates the saved file on disk.
            Assert.StartsWith("~/Photo/Item/", url);
            Assert.EndsWith("shelf.png", url);
            Assert.Equal("C16 picture", File.ReadAllText(Path.Combine(_root, "Photo", "Item", url.Split('/').Last())));
            Assert.Equal(22, (int)wrongType["code"]);
            Assert.Equal(999, (int)noRelate["code"]);

            // Only the one saved picture is listed, so the refused uploads left no record.
            var pictures = new CommonController().QueryPhonePicture(JObject.Parse("{typeNo:'Item'}"));
            Assert.Equal(new[] { url }, pictures.Select(p => p.pic_url).ToArray());
        }

        [Fact]
        public void TheErrorRowsAreExportedToAWorkbookUnderExportFiles()
        {
            // A plain request with no body is enough here, since the export only maps a path and
            // writes a file.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("api/Common/ExportDetailError", "", new StringWriter()));
            SiteHarness.KeepConfig();

            var result = new CommonController().ExportDetailError(JObject.Parse("{sheetNo:'C16PO1', exportRows:[{row_no:'3', item_no:'C16I9', error_msg:'货号不存在'}]}"));
            // With an empty exportRows the export is refused with a no-data message instead of
            // writing an empty workbook.
            var empty = new CommonController().ExportDetailError(JObject.Parse("{sheetNo:'C16PO1', exportRows:[]}"));

            Assert.True(result.success, result.message);
            Assert.StartsWith("ExportFiles/C16PO1_error_", result.filePath);
            // filePath is relative to the site root, so it is joined to _root before opening.
            using (var stream = File.OpenRead(Path.Combine(_root, result.filePath)))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                // Row 0 holds the field names as headers, with item_no in column 1; row 1 holds
                // the data, with the error text in column 3.
                Assert.Equal("item_no", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal("货号不存在", sheet.GetRow(1).GetCell(3).StringCellValue);
            }
            Assert.False(empty.success);
            Assert.Equal("没有查询到任何数据", empty.message);
        }
    }
}
