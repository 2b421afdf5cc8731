<%@ Application Inherits="FsWeb.WebApiApplication" Language="C#" %>
