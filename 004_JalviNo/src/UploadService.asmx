<%@ WebService Language="C#" Class="UploadService, JalviNo.Web" %>
