// Stands in for AjaxPro: the handler that serves a type's [AjaxMethod] methods. GET answers the proxy script that
// defines one client function per method; POST calls the method named by the X-AjaxPro-Method header with the
// arguments of the JSON body and answers its result as JSON.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    /// <summary>
    /// Registered in Web.config for ajaxpro/*.ashx.
    /// </summary>
    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            string name = Path.GetFileName(context.Request.FilePath ?? url);
            if (name.EndsWith(".ashx", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - 5);
            }
            Type type = ResolveType(name);
            if (type == null)
            {
                throw new HttpException(404, "AjaxPro: unknown type " + name);
            }
            return new AjaxTypeHandler(type);
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        /// <summary>"Full.Type.Name,AssemblyName" to the type, looked up in the loaded assemblies.</summary>
        public static Type ResolveType(string name)
        {
            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }
            string typeName = name.Split(',')[0].Trim();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Serves one type's marked methods; the page's session is available to them.
    /// </summary>
    public class AjaxTypeHandler : IHttpHandler, IRequiresSessionState
    {
        private readonly Type _type;

        public AjaxTypeHandler(Type type)
        {
            _type = type;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>The type's public methods marked [AjaxMethod].</summary>
        public MethodInfo[] Methods
        {
            get
            {
                return _type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(m => m.GetCustomAttributes(typeof(AjaxMethodAttribute), true).Length > 0).ToArray();
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentEncoding = Encoding.UTF8;
            if (string.Equals(context.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                context.Response.ContentType = "application/json";
                context.Response.Write(Invoke(context.Request.Headers["X-AjaxPro-Method"], body));
            }
            else
            {
                context.Response.ContentType = "application/x-javascript";
                context.Response.Write(ProxyScript(context.Request.Url.AbsolutePath));
            }
        }

        /// <summary>
        /// Calls the marked method with the arguments of the JSON object (by parameter name) and answers
        /// {"value":result} or {"error":{"Message":…}}.
        /// </summary>
        public string Invoke(string methodName, string json)
        {
            MethodInfo method = Methods.FirstOrDefault(m => m.Name == methodName);
            if (method == null)
            {
                return JsonConvert.SerializeObject(new { error = new { Message = "AjaxPro: no method " + methodName } });
            }
            try
            {
                JObject args = string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json);
                object[] values = method.GetParameters()
                    .Select(p => args[p.Name] == null || args[p.Name].Type == JTokenType.Null ? (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null) : args[p.Name].ToObject(p.ParameterType))
                    .ToArray();
                object target = method.IsStatic ? null : Activator.CreateInstance(_type);
                object result = method.Invoke(target, values);
                return JsonConvert.SerializeObject(new { value = result });
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                return JsonConvert.SerializeObject(new { error = new { Message = inner.Message } });
            }
        }

        /// <summary>
        /// The client proxy: Namespace.Type.Method(arg1, …, callback) posts the arguments and hands the callback
        /// {value, error}; without a callback the call is synchronous and returns that object.
        /// </summary>
        public string ProxyScript(string url)
        {
            var sb = new StringBuilder();
            string[] parts = _type.FullName.Split('.');
            string path = "window";
            foreach (string part in parts.Take(parts.Length - 1))
            {
                path += "." + part;
                sb.Append("if(!" + path + "){" + path + "={};}\n");
            }
            string typeVar = "window." + _type.FullName;
            sb.Append(typeVar + "={url:" + JsonConvert.SerializeObject(url) + "};\n");
            foreach (MethodInfo m in Methods)
            {
                string[] names = m.GetParameters().Select(p => p.Name).ToArray();
                sb.Append(typeVar + "." + m.Name + "=function(" + string.Join(",", names.Concat(new[] { "callback" })) + "){");
                sb.Append("var a={" + string.Join(",", names.Select(n => JsonConvert.SerializeObject(n) + ":" + n)) + "};");
                sb.Append("var x=new XMLHttpRequest();var async=typeof callback=='function';x.open('POST',this.url,async);");
                sb.Append("x.setRequestHeader('Content-Type','application/json; charset=utf-8');x.setRequestHeader('X-AjaxPro-Method'," + JsonConvert.SerializeObject(m.Name) + ");");
                sb.Append("var done=function(){var r=JSON.parse(x.responseText);if(async){callback(r);}return r;};");
                sb.Append("if(async){x.onreadystatechange=function(){if(x.readyState==4){done();}};x.send(JSON.stringify(a));return null;}");
                sb.Append("x.send(JSON.stringify(a));return done();};\n");
            }
            return sb.ToString();
        }
    }
}
