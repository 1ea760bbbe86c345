using System;
using System.ComponentModel;
using System.IO;

namespace was.duplicatefilefinder
{
	/// <summary>
	/// A found duplicate file and whether the user marked it for removal.
	/// </summary>
	[Serializable]
	public class DuplicateFileInfo : INotifyPropertyChanged
	{
		private bool _isMarkedRemove;

		public DuplicateFileInfo(FileInfo fileInfo)
		{
			FileInfo = fileInfo;
		}

		public FileInfo FileInfo { get; private set; }

		/// <summary>
		/// Gets or sets whether the file is marked for removal; a change raises PropertyChanged.
		/// </summary>
		public bool IsMarkedRemove
		{
			get
			{
				return _isMarkedRemove;
			}
			set
			{
				if (_isMarkedRemove != value)
				{
					_isMarkedRemove = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsMarkedRemove"));
				}
			}
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
