/*
 * Serializable node of the folder tree that GetDirectories builds, holding a folder's name, its
 * path relative to Files and its child nodes.
 */
namespace EvbeVex {
	using System;
	using System.Collections.ObjectModel;
	[Serializable()]
	public class SilverlightFolder {
		private ObservableCollection<SilverlightFolder> _SubFolders;
		public ObservableCollection<SilverlightFolder> SubFolders {
			get {
				// Creating the collection on first read means reading SubFolders never returns
				// null.
				if (_SubFolders == null) {
					_SubFolders = new System.Collections.ObjectModel.ObservableCollection<SilverlightFolder>();
				}
				
				return _SubFolders;
			}
			set {
				_SubFolders = value;
			}
		}

		private string _FolderName;
		public string FolderName {
			get {
				return _FolderName;
			}
			set {
				_FolderName = value;
			}
		}

		private string _FullPath;
		public string FullPath {
			get {
				return _FullPath;
			}
			set {
				_FullPath = value;
			}
		}
	}
}
