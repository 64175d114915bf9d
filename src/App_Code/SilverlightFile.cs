/*
 * Serializable pair of a file's name and the download link that GetLocalFiles stores in FilePath.
 */
namespace EvbeVex {
	using System;
	[Serializable()]
	public class SilverlightFile {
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
	}
}
