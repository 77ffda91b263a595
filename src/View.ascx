<%@ Control Language="C#" AutoEventWireup="true" Inherits="Beltetor.Scriptagility.View" %>
