<%@ Page Language="C#" %>
<script runat="server">
	// FilePath is the file's folder under Files, its parts joined with "\"
	protected void Page_Load(object sender, EventArgs e) {
		string filePath = Request.QueryString["FilePath"].Replace("..", "").Replace("\\", "/");
		string fileName = Request.QueryString["FileName"].Replace("..", "");
		Response.ContentType = "application/octet-stream";
		Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
		Response.WriteFile(Server.MapPath("~/Files/" + filePath + "/" + fileName));
		Response.End();
	}
</script>
