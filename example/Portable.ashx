<%@ WebHandler Language="C#" Class="Example.Portable" %>
