<%@ WebHandler Language="C#" Class="Beltetor.Scriptagility.ScriptInclude" %>
