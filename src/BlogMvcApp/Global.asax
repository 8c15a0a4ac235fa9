<%@ Application Inherits="BlogMvcApp.MvcApplication" Language="C#" %>
