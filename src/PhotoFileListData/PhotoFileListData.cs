/*
 * Data model for a list of photo files. PhotoFileListItem holds display strings for one file plus
 * selection, conversion and progress state, and PhotoFileList is an observable collection of these
 * items. Most setters raise PropertyChanged with the property's own name, so bound views refresh
 * as values are filled in. The ExifLoaded and IsConverted setters raise no event, so they act as
 * bookkeeping flags rather than bound display values.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PhotoFileListData
{
	public class PhotoFileListItem : INotifyPropertyChanged
	{
		private string fileDatePhotoMade;
		private string fileDateLastChanged;
		private string fileSoftware;
		private string fileCamera;
		private bool bExifInfoLoaded;

		private bool isselected;
		private bool isconverted;

		private double progressvalue;

		public PhotoFileListItem()
		{
		}

		/// <summary>
		/// Returns the file name as set through FileName, so a list shown without a template
		/// displays that name.
		/// </summary>
		public override string ToString()
		{
			return filename.ToString();
		}

		private string filename;
		public string FileName
		{
			get { return filename; }
			set
			{
				filename = value;
				OnPropertyChanged("FileName");
			}
		}

		private string filelink;
		public string FileLink
		{
			get { return filelink; }
			set
			{
				filelink = value;
				OnPropertyChanged("FileLink");
			}
		}

		private string fileformat;
		public string FileFormat
		{
			set
			{
				fileformat = value;
				OnPropertyChanged("FileFormat");
			}
			get
			{
				return fileformat;
			}
		}

		private string sfilesize;
		public string FileSize
		{
			set
			{
				sfilesize = value;
				OnPropertyChanged("FileSize");
			}
			get
			{
				return sfilesize;
			}
		}


		/// <summary>
		/// Raw byte count, kept apart from FileSize, which is a display string, so the two are set
		/// separately and are not derived from each other.
		/// </summary>
		private long fileSizeInBytes;
		public long FileSizeInBytes
		{
			set
			{
				fileSizeInBytes = value;
				OnPropertyChanged("FileSizeInBytes");
			}
			get
			{
				return fileSizeInBytes;
			}
		}



		private string fileresolution;
		public string FileResolution
		{
			set
			{
				fileresolution = value;
				OnPropertyChanged("FileResolution");
			}
			get
			{
				return fileresolution;
			}
		}







		/// <summary>
		/// Backed by fileDatePhotoMade, and the change is announced under the property name
		/// FileCaptureDate, which is the name a binding must use.
		/// </summary>
		public string FileCaptureDate
		{
			set
			{
				fileDatePhotoMade = value;
				OnPropertyChanged("FileCaptureDate");
			}
			get
			{
				return fileDatePhotoMade;
			}
		}

		public string FileDateLastChanged
		{
			set
			{
				fileDateLastChanged = value;
				OnPropertyChanged("FileDateLastChanged");
			}
			get
			{
				return fileDateLastChanged;
			}
		}


		public string FileSoftware
		{
			set
			{
				fileSoftware = value;
				OnPropertyChanged("FileSoftware");
			}
			get
			{
				return fileSoftware;
			}
		}



		public string FileCamera
		{
			set
			{
				fileCamera = value;
				OnPropertyChanged("FileCamera");
			}
			get
			{
				return fileCamera;
			}
		}





		/// <summary>
		/// Setting this raises no PropertyChanged, so a view bound to it is not told when it
		/// changes.
		/// </summary>
		public bool ExifLoaded
		{
			set
			{
				bExifInfoLoaded = value;
			}
			get
			{
				return bExifInfoLoaded;
			}
		}



		public bool IsSelected
		{
			set
			{
				isselected = value;
				OnPropertyChanged("IsSelected");
			}
			get
			{
				return isselected;
			}
		}


		/// <summary>
		/// Like ExifLoaded, this setter raises no change notification.
		/// </summary>
		public bool IsConverted
		{
			set
			{
				isconverted = value;
			}

			get
			{
				return isconverted;
			}
		}

		/// <summary>
		/// Each set raises PropertyChanged, so a bound progress bar follows every update.
		/// </summary>
		public double ProgressValue
		{
			set
			{
				progressvalue = value;
				OnPropertyChanged("ProgressValue");
			}

			get
			{
				return progressvalue;
			}
		}





		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The delegate is copied to a local first, so the null check and the call use the same
		/// handler list even if a subscriber detaches in between.
		/// </summary>
		protected void OnPropertyChanged(string info)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(info));
			}
		}
	}

	/// <summary>
	/// ObservableCollection raises collection-changed events on add and remove, so an ItemsControl
	/// bound to this list updates its rows.
	/// </summary>
	public class PhotoFileList : ObservableCollection<PhotoFileListItem> { }
}
