<%@ WebHandler Language="C#" Class="Beltetor.Scriptagility.ScriptagilityApi" %>
