<%@ Page Language="C#" AutoEventWireup="true" Inherits="StockTaker.GetFile" %>
