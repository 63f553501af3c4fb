/*
 * SOAP extension attribute that makes ASP.NET web services run WSMonitorExtension around marked
 * methods, carrying a TraceLevel and a Priority that defaults to 1.
 */
using System;
using System.Web.Mail;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
/// <summary>
/// Trace 的摘要说明
/// </summary>
public class TraceAttribute : System.Web.Services.Protocols.SoapExtensionAttribute
{
    private TraceLevel _level;

    public TraceLevel TraceLevel {
        get { return _level; }
        set { _level = value; }
    }

    private int _priority = 1;

    public override int Priority {
        get { return _priority; }
        set { _priority = value; }
    }

    public override Type ExtensionType {
        get { return typeof(WSMonitorExtension); }
    }
}
