<%@ Application Codebehind="Global.asax.cs" Inherits="WebScriptingStartup.Global" Language="C#" %>
