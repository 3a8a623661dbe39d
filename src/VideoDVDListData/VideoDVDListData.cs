/*
 * Holds the rows of the audio and video panels: each VideoDVDListItem reports every change by
 * property name, and VideoDVDList adds notices for rows added or removed. The panels fill the rows
 * from the analysis results, and the title toggle and the player's back and next steps read
 * TitleNode, iNumberOfChapters and Visibility.
 */
using System.Collections;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace VideoDVDListData
{
	/// <summary>
	/// One row of the audio and video panels' lists: a file, a CD track, or a DVD title or chapter.
	/// Chapter rows (iChapter >= 0) follow their title row (iChapter -1), which opens and closes
	/// them through TitleNode and Visibility.
	/// </summary>
	public class VideoDVDListItem : INotifyPropertyChanged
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

		private string metatitle;
		public string MetaTitle
		{
			get { return metatitle; }
			set
			{
				metatitle = value;
				OnPropertyChanged("MetaTitle");
			}
		}

		/// <summary>
		/// Set as the analysis gives it; it stays null for a file the analysis gave no length for
		/// and for a CD track whose analysis failed.
		/// </summary>
		private string fileduration;
		public string FileDuration
		{
			get { return fileduration; }
			set
			{
				fileduration = value;
				OnPropertyChanged("FileDuration");
			}
		}

		/// <summary>
		/// The full path; PlayerPlay opens it as a Uri, so it must be absolute, as the paths from
		/// the file dialog and the drive listing are.
		/// </summary>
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

		/// <summary>
		/// Filled only by the video panel's ShowAnalysis, together with FileFramerate; audio rows
		/// leave both null.
		/// </summary>
		private string filescreensize;
		public string FileScreensize
		{
			get { return filescreensize; }
			set
			{
				filescreensize = value;
				OnPropertyChanged("FileScreensize");
			}
		}

		private string fileframerate;
		public string FileFramerate
		{
			get { return fileframerate; }
			set
			{
				fileframerate = value;
				OnPropertyChanged("FileFramerate");
			}
		}

		/// <summary>
		/// "+" while the title's chapter rows are hidden and "-" while they show;
		/// TitleNode_MouseLeftButtonDown swaps it and ignores rows where it is null, which file and
		/// CD rows are since they never set it.
		/// </summary>
		private string titlenode;
		public string TitleNode
		{
			get { return titlenode; }
			set
			{
				titlenode = value;
				OnPropertyChanged("TitleNode");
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

		/// <summary>
		/// A new row starts Visible, the enum's zero value; PlayerBack and PlayerNext step over
		/// rows that are Collapsed.
		/// </summary>
		private Visibility visibility;
		public Visibility Visibility
		{
			get { return visibility; }
			set
			{
				visibility = value;
				OnPropertyChanged("Visibility");
			}
		}

		private int title;
		public int iTitle
		{
			get { return title; }
			set
			{
				title = value;
				OnPropertyChanged("iTitle");
			}
		}

		/// <summary>
		/// The toggle shows or hides this many rows right after the title row, stopping at the
		/// list's end; a title at index 4 with 3 chapters changes rows 5 to 7.
		/// </summary>
		private int numberofchapters;
		public int iNumberOfChapters
		{
			get { return numberofchapters; }
			set
			{
				numberofchapters = value;
				OnPropertyChanged("iNumberOfChapters");
			}
		}

		private int chapter;
		public int iChapter
		{
			get { return chapter; }
			set
			{
				chapter = value;
				OnPropertyChanged("iChapter");
			}
		}

		private int selectedlanguage;
		public int iSelectedLanguage
		{
			get { return selectedlanguage; }
			set
			{
				selectedlanguage = value;
				OnPropertyChanged("iSelectedLanguage");
			}
		}

		private long starttime;
		public long lStartTime
		{
			get { return starttime; }
			set
			{
				starttime = value;
				OnPropertyChanged("lStartTime");
			}
		}

		private long duration;
		public long lDuration
		{
			get { return duration; }
			set
			{
				duration = value;
				OnPropertyChanged("lDuration");
			}
		}

		/// <summary>
		/// The setter reports only a new list; items added to the ArrayList afterwards raise no
		/// notice.
		/// </summary>
		private ArrayList collanguages;
		public ArrayList ColLanguages
		{
			get { return collanguages; }
			set
			{
				collanguages = value;
				OnPropertyChanged("ColLanguages");
			}
		}

		private ArrayList collanguageids;
		public ArrayList ColLanguageIDs
		{
			get { return collanguageids; }
			set
			{
				collanguageids = value;
				OnPropertyChanged("ColLanguageIDs");
			}
		}

		private ArrayList colsubpictures;
		public ArrayList ColSubpictures
		{
			get { return colsubpictures; }
			set
			{
				colsubpictures = value;
				OnPropertyChanged("ColSubpictures");
			}
		}

		private ArrayList colsubpictureids;
		public ArrayList ColSubpictureIDs
		{
			get { return colsubpictureids; }
			set
			{
				colsubpictureids = value;
				OnPropertyChanged("ColSubpictureIDs");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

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
	/// A named collection type for the panels' lists.
	/// </summary>
	public class VideoDVDList : ObservableCollection<VideoDVDListItem> { }
}
