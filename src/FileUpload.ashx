<%@ WebHandler Language="C#" Class="EvbeVex.FileUpload" %>
namespace EvbeVex {
	using System.Web;
	
	public class FileUpload : IHttpHandler {
		
		public bool IsReusable {
			get {
				return false;
			}
		}
		
		public void ProcessRequest(HttpContext context) {
			new FileUploadProcess().ProcessRequest(context);
		}
	}
}
