/*
 * Holds the download list's rows: each FlashVideo carries the page address, the file link, the
 * name, the selection, the progress and the status, and reports every change by property name,
 * while FlashVideoList adds notices for rows added or removed.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace DownloadData
{
	/// <summary>
	/// One video row of the download list. Every setter raises PropertyChanged, so the row refreshes
	/// while its file downloads.
	/// </summary>
	public class FlashVideo : INotifyPropertyChanged
	{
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

		private string inputurl;
		public string InputUrl
		{
			get { return inputurl; }
			set
			{
				inputurl = value;
				OnPropertyChanged("InputUrl");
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

		private bool isselected;
		public bool IsSelected
		{
			get { return isselected; }
			set
			{
				isselected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		private double progressvalue;
		public double ProgressValue
		{
			get { return progressvalue; }
			set
			{
				progressvalue = value;
				OnPropertyChanged("ProgressValue");
			}
		}

		private string status;
		public string Status
		{
			get { return status; }
			set
			{
				status = value;
				OnPropertyChanged("Status");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string info)
		{
			// The handler is copied first, so one removed between the null check and the call
			// cannot leave a null delegate to invoke.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				// The name passed must match the property exactly, or bound controls keep showing
				// the old value.
				handler(this, new PropertyChangedEventArgs(info));
			}
		}
	}

	/// <summary>
	/// The collection reports only rows added, removed or moved; a row's own field changes reach
	/// the view through its PropertyChanged.
	/// </summary>
	public class FlashVideoList : ObservableCollection<FlashVideo> { }
}
