<%@ WebService Language="C#" Class="JalviNo.CalteNo.Web.LicenseService, JalviNo.Web" %>
