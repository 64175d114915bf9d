<%@ WebService Language="C#" Class="EvbeVex.WebService" %>
