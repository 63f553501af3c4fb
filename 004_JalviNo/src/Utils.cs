/*
 * Static web-layer helpers: detecting ASP.NET AJAX partial-page requests, gzip compression and
 * decompression of byte arrays or Base64 text, and stripping HTML entities for display.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Web;

/// <summary>
/// 整理于 2013-01-07
/// </summary>
public class Utils {
    /// <summary>
    /// 判断是否是可更新的回调HTTP请求
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static bool IsMsAjaxCallback(HttpRequest request) {
        // Partial postbacks from the Microsoft AJAX client send the X-MicrosoftAjax header; a null
        // request gives false.
        return (request != null) && (request.Headers["X-MicrosoftAjax"] != null);
    }

    /// <summary>
    /// 压缩字符串
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Compress(byte[] data) {
        using (MemoryStream stream = new MemoryStream()) {
            // leaveOpen is true so the MemoryStream stays readable after the gzip stream is
            // disposed; disposing first writes the gzip footer, which ToArray must include.
            using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Compress, true)) {
                gZipStream.Write(data, 0, data.Length);
                gZipStream.Dispose();
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// 压缩字符串
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Compress(string data) {
        // The input must be Base64 and is decoded to bytes before compressing; invalid Base64
        // throws FormatException.
        byte[] bytData = Convert.FromBase64String(data);

        return Compress(bytData);
    }

    /// <summary>
    /// 解缩字符串
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Decompress(byte[] data) {
        using (MemoryStream inputStream = new MemoryStream()) {
            inputStream.Write(data, 0, data.Length);
            // Rewinding is needed because Write leaves the position at the end, where the gzip
            // stream would read nothing.
            inputStream.Position = 0;
            using (MemoryStream outputStream = new MemoryStream()) {
                using (GZipStream gZipStream = new GZipStream(inputStream, CompressionMode.Decompress)) {
                    byte[] buffer = new Byte[4096];
                    int read;
                    // Copies 4096-byte chunks until Read returns 0.
                    while ((read = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
                        outputStream.Write(buffer, 0, read);
                }

                return outputStream.ToArray();
            }
        }
    }

    /// <summary>
    /// 解缩字符串
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Decompress(string data) {
        // As with Compress(string), the input must be Base64.
        byte[] bytData = Convert.FromBase64String(data);

        return Decompress(bytData);
    }

    /// <summary>
    /// 替换换行的字符，便于HTML层显示
    /// <para>&yen;sInput:传入字符串</para>
    /// </summary>
    /// <param name="sInput">传入字符串</param>
    /// <returns></returns>
    public static string Escape(string sInput) {
        // Numeric entities are removed first: the text from the first "&#" to the next ";" is
        // replaced everywhere by a space, the result trimmed, and the method recurses until none
        // remain. Named entities are then turned into numeric form, so the recursion removes them
        // as well.
        string strTemp = " ";
        string strResult = string.Empty;
        // Example: "a &lt; b" becomes "a &#60; b", then "a   b"; an "&#" with no later ";" skips
        // this step.
        int index = sInput.IndexOf("&#"); // 过滤掉&#60;&#62;
        int endIndex = index >= 0 ? sInput.IndexOf(";", index) : -1;
        if (endIndex >= 0) {
            strResult = sInput.Substring(index, endIndex - index + 1).ToString().Trim();
            strTemp = sInput.Replace(strResult, " ").ToString().Trim();
            return Escape(strTemp);
        }
        // One kind of named entity is converted per call, all its occurrences at once; the
        // recursive call handles the remaining kinds.
        if (sInput.IndexOf("&nbsp;") >= 0) {
            strTemp = Escape(sInput.Replace("&nbsp;", "&#160;").ToString().Trim());
        }
        else if (sInput.IndexOf("&lt;") >= 0) {
            strTemp = Escape(sInput.Replace("&lt;", "&#60;").ToString().Trim());
        }
        else if (sInput.IndexOf("&gt;") >= 0) {
            strTemp = Escape(sInput.Replace("&gt;", "&#62;").ToString().Trim());
        }
        else if (sInput.IndexOf("&amp;") >= 0) {
            strTemp = Escape(sInput.Replace("&amp;", "&#38;").ToString().Trim());
        }
        else if (sInput.IndexOf("&quot;") >= 0) {
            strTemp = Escape(sInput.Replace("&quot;", "&#34;").ToString().Trim());
        }
        else {
            strTemp = sInput.Trim().ToString();
        }
        return strTemp;
    }
}
