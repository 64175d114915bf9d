/*
 * Web methods that expose the application's Files folder. GetLocalFolders returns its subfolder
 * tree, built by GetDirectories recursing depth-first. GetLocalFiles returns the files of one
 * folder, each linked to DownloadFile.aspx through a folder name that BuildFolderName assembles by
 * walking parents up to Files.
 */
namespace EvbeVex {
	using System;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Web;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	
	[WebService(Namespace="http://fileservice.example/")]
	[WebServiceBinding(ConformsTo=WsiProfiles.BasicProfile1_1)]
	public class WebService : System.Web.Services.WebService {
		
		[WebMethod(Description="GetLocalFolders")]
		public System.Collections.ObjectModel.ObservableCollection<SilverlightFolder> GetLocalFolders() {
			string rootFolder = Context.ApplicationInstance.Server.MapPath("~/Files/");
			System.Collections.ObjectModel.ObservableCollection<SilverlightFolder> objFolders = new System.Collections.ObjectModel.ObservableCollection<SilverlightFolder>();
			DirectoryInfo objDirectoryInfo = new DirectoryInfo(rootFolder);
			GetDirectories(objDirectoryInfo, objFolders);
			return objFolders;
		}
		
		private void GetDirectories(DirectoryInfo path, System.Collections.ObjectModel.ObservableCollection<SilverlightFolder> objParentFolder) {
			string rootFolder = Context.ApplicationInstance.Server.MapPath("~/Files/");
			// Children are sorted by name, and recursion goes as deep as the directory tree.
			foreach (DirectoryInfo d in path.EnumerateDirectories().OrderBy(x => x.Name)) {
				SilverlightFolder folder = new SilverlightFolder();
				folder.FolderName = d.Name;
				
				// Removes the root prefix: with a root of "C:\site\Files\", "C:\site\Files\a\b"
				// becomes "a\b".
				folder.FullPath = d.FullName.Replace(rootFolder, "");
				folder.SubFolders = new System.Collections.ObjectModel.ObservableCollection<SilverlightFolder>();
				objParentFolder.Add(folder);
				GetDirectories(d, folder.SubFolders);
			}
		}
		
		[WebMethod(Description="GetLocalFiles")]
		public System.Collections.ObjectModel.ObservableCollection<SilverlightFile> GetLocalFiles(string FolderPath) {
			// Two dots are stripped before mapping; a null FolderPath throws
			// NullReferenceException here.
			FolderPath = FolderPath.Replace("..", "");
			FolderPath = Context.ApplicationInstance.Server.MapPath("~/Files/" + FolderPath);
			System.Collections.ObjectModel.ObservableCollection<SilverlightFile> objFiles = new System.Collections.ObjectModel.ObservableCollection<SilverlightFile>();
			DirectoryInfo objDirectoryInfo = new DirectoryInfo(FolderPath);
			string FolderName = objDirectoryInfo.Name;
			
			// recursively go up the dir tree to get the full folder name
			BuildFolderName(objDirectoryInfo, ref FolderName);
			// Drops the first six characters, or all of them if shorter: for Files\a\b,
			// BuildFolderName yields "Files\a\b", which becomes "a\b".
			FolderName = FolderName.Substring(Math.Min(6, FolderName.Length));
			
			foreach (FileInfo f in objDirectoryInfo.EnumerateFiles().OrderBy(x => x.Name)) {
				SilverlightFile objSilverlightFile = new SilverlightFile();
				objSilverlightFile.FileName = f.Name;
				// The link swaps WebService.asmx for DownloadFile.aspx in the current URL and
				// appends folder and file names as query values.
				objSilverlightFile.FilePath = String.Format("{0}?FilePath={1}&FileName={2}", HttpContext.Current.Request.Url.AbsoluteUri.Replace("WebService.asmx", "DownloadFile.aspx"), FolderName, f.Name);
				objFiles.Add(objSilverlightFile);
			}
			
			return objFiles;
		}
		
		/// <summary>
		/// Prepends each parent's name until the directory equals the mapped Files path; trailing
		/// separators are trimmed so the string comparison can match.
		/// </summary>
		private static void BuildFolderName(DirectoryInfo objDirectoryInfo, ref string FolderName) {
			if (objDirectoryInfo.FullName.TrimEnd('/', '\\') != HttpContext.Current.Server.MapPath("~/Files")) {
				FolderName = String.Format("{0}\\{1}", objDirectoryInfo.Parent.Name, FolderName);
				BuildFolderName(objDirectoryInfo.Parent, ref FolderName);
			}
		}
	}
}
