<%@ Application Codebehind="Global.asax.cs" Inherits="GalaxyBackEnd.MvcApplication" Language="C#" %>
