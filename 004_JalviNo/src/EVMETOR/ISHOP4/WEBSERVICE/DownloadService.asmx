<%@ WebService Language="C#" Class="EVMETOR.ISHOP4.WEBSERVICE.DownloadService, JalviNo.Web" %>
