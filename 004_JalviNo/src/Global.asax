<%@ Application Language="C#" Inherits="JalviNo.CalteNo.Web.Global" %>
