<%@ WebService Language="C#" Class="PosService, JalviNo.Web" %>
