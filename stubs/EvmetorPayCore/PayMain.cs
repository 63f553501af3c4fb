// Stands in for the maker's payment library EvmetorPayCore: only the members the site calls. PayMain posts the
// request as JSON to the payment platform at the setting EvmetorPayApi and reads its answer; a platform that cannot
// be reached gives tradeflag 0 with the error as message.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace EvmetorPayCore
{
    /// <summary>A request to the payment platform (interface_type 8: look up a merchant number).</summary>
    public class EvmetorPayInfo
    {
        public int interface_type { get; set; }
        public string evmetor_pay_id { get; set; }
        public string app_name { get; set; }
        public string softdog_id { get; set; }
        public string lock_serial_no { get; set; }
    }

    /// <summary>The platform's answer: tradeflag 1 success, 2 refused (e.g. merchant not registered), 0 error.</summary>
    public class PayReturnToProduct
    {
        public int tradeflag { get; set; }
        public string merchant_name { get; set; }
        public string message { get; set; }
    }

    public class PayMain
    {
        public PayReturnToProduct Main(EvmetorPayInfo pay)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["EvmetorPayApi"]);
                req.Method = "POST";
                req.ContentType = "application/json";
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pay));
                using (Stream s = req.GetRequestStream())
                {
                    s.Write(body, 0, body.Length);
                }
                using (var resp = (HttpWebResponse)req.GetResponse())
                using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<PayReturnToProduct>(reader.ReadToEnd()) ?? new PayReturnToProduct { message = "empty answer" };
                }
            }
            catch (Exception ex)
            {
                return new PayReturnToProduct { tradeflag = 0, message = ex.Message };
            }
        }
    }
}
