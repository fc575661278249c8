<%@ Application Codebehind="Global.asax.cs" Inherits="IXVEVO.Selbelia.Web.Global" Language="C#" %>
