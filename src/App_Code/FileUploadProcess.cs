/*
 * Receives an uploaded file body over HTTP and writes it under the application's Files folder,
 * taking the subfolder, file name and chunk options from the query string. A request with
 * GetBytes=true only deletes any existing file and answers "0". Any other request either appends
 * the body, when StartByte is above zero and the file exists, or creates the file anew. After a
 * write, FileUploadCompleted fires only when the Complete value is absent or true, passing the
 * stored name and full path.
 */
using System;
using System.Web;
using System.IO;

namespace EvbeVex {
	/// <summary>
	/// Carries the stored file name and full server path to FileUploadCompleted handlers.
	/// </summary>
	public class FileUploadCompletedEventArgs {
		
		private string _FileName;
		public string FileName {
			get {
				return _FileName;
			}
			set {
				_FileName = value;
			}
		}
		
		private string _FilePath;
		public string FilePath {
			get {
				return _FilePath;
			}
			set {
				_FilePath = value;
			}
		}
		
		public FileUploadCompletedEventArgs() {
		}
		
		public FileUploadCompletedEventArgs(string fileName, string filePath) {
			FileName = fileName;
			FilePath = filePath;
		}
	}
	
	public delegate void FileUploadCompletedEvent(object sender, FileUploadCompletedEventArgs args);
	public class FileUploadProcess {
		
		public event FileUploadCompletedEvent FileUploadCompleted;
		
		public void ProcessRequest(HttpContext context) {
			string folder = context.Request.QueryString["folder"];
			if (folder != null) {
				folder = folder.Replace("..", "");
			}
			
			// A missing or empty filename becomes "Unknown"; Path.GetFileName then drops any
			// directory part, so "a/b.txt" becomes "b.txt".
			string fileName = string.IsNullOrEmpty(context.Request.QueryString["filename"]) ? "Unknown" : context.Request.QueryString["filename"];
			fileName = Path.GetFileName(fileName.Replace("..", ""));
			
			//used for big files
			bool isComplete = string.IsNullOrEmpty(context.Request.QueryString["Complete"]) || bool.Parse(context.Request.QueryString["Complete"]);
			
			// GetBytes defaults to false and Complete to true; bool.Parse throws on any text other
			// than true or false, in any letter case.
			bool isGetBytes = !string.IsNullOrEmpty(context.Request.QueryString["GetBytes"]) && bool.Parse(context.Request.QueryString["GetBytes"]);
			
			// A non-numeric StartByte makes long.Parse throw before anything is written.
			long StartByte = string.IsNullOrEmpty(context.Request.QueryString["StartByte"]) ? 0 : long.Parse(context.Request.QueryString["StartByte"]);
			
			// The extension is compared in lowercase, so ".ASPX" is refused like ".aspx"; a name
			// with no extension gives an empty string.
			string fileExtension = Path.GetExtension(fileName);
			
			//you may validate the file extension
			if (Array.IndexOf(new string[] {".aspx", ".asmx", ".ashx", ".svc", ".xoml", ".xamlx", ".config"}, fileExtension.ToLowerInvariant()) >= 0) {
				// Ends the request with status 403 before any file is touched.
				throw new HttpException(403, "Server pages may not be uploaded");
			}
			string serverPath = context.ApplicationInstance.Server.MapPath("~/Files/");
			// When folder is null the concatenation adds only "/", so the file lands directly in
			// Files.
			serverPath = serverPath + "/" + folder;
			string filePath = Path.Combine(serverPath, fileName);
			
			if (isGetBytes) {
				FileInfo file = new FileInfo(filePath);
				if (file.Exists) {
					// We must start from scratch, so delete the file if it already exists
					try {
						file.Delete();
					} catch {}
				}
				context.Response.Write("0");
				context.Response.Flush();
			}
			else {
				//append or create... it depends on you
				if (StartByte > 0 && File.Exists(filePath)) {
					using (System.IO.FileStream fs = System.IO.File.Open(filePath, System.IO.FileMode.Append)) {
						SaveFile(context.Request.InputStream, fs);
						fs.Close();
					}
				}
				else {
					using (System.IO.FileStream fs = System.IO.File.Create(filePath)) {
						SaveFile(context.Request.InputStream, fs);
						fs.Close();
					}
				}
				
				// Only call our FileUploadCompleted event handler if we have uploaded the entire file
				if (isComplete) {
					// The event is null when no handler is subscribed.
					if (FileUploadCompleted != null) {
						FileUploadCompletedEventArgs args = new FileUploadCompletedEventArgs(fileName, filePath);
						FileUploadCompleted(this, args);
					}
				}
			}
		}
		
		/// <summary>
		/// Copies the request stream in 4096-byte blocks until Read returns 0; the caller opens and
		/// disposes fs.
		/// </summary>
		private void SaveFile(Stream stream, FileStream fs) {
			byte[] buffer = new byte[4096];
			int bytesRead;
			while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0) {
				fs.Write(buffer, 0, bytesRead);
			}
		}
	}
}
