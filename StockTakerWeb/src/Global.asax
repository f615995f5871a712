<%@ Application Language="C#" Inherits="StockTaker.Global" %>
