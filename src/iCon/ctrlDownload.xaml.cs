/*
 * Manages a queue of video downloads. A page URL is checked against the main window's portal
 * checker, parsed on a background worker into a title and a direct file link, and added as a
 * FlashVideo row to the list view. Files download one at a time through WebClient, and each
 * completion callback calls DownloadVideo again, which moves DownloadIndex on to the next checked
 * row until it passes the end of the list. DownloadIndex, bDownloading and bDownloadCanceled are
 * shared by the buttons, menu handlers and callbacks; while a file downloads, DownloadIndex points
 * one past its row. The target folder always ends in a backslash and is kept in the registry
 * through InitControl and CloseControl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using System.Net;
using System.IO;

using System.Windows.Data;
using System.ComponentModel;

using System.Xml;
using System.Net.NetworkInformation;


using System.Windows.Media.Media3D;

using System.Windows.Media.Effects;
using System.Windows.Interop;




using System.Reflection;


using Microsoft.Win32;

using DownloadData;
using VideoSites;

namespace iCon
{
	public partial class ctrlDownload : UserControl
	{
		Window1 mainWindow;

		public ctrlDownload()
		{
			InitializeComponent();

			mainWindow = Application.Current.MainWindow as Window1;

			AssemblyTitleAttribute oAssemblyTitle = (AssemblyTitleAttribute)AssemblyTitleAttribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
			// Sets up the field finder with a fixed vendor string and the assembly title. Each
			// parsed link later replaces this finder with its own.
			flvFinder.Init("Ralbevel Media", oAssemblyTitle.Title);

			// set download folder
			stdUserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// Remove(0, Length - 1) keeps only the last character. For example,
			// "C:\Users\x\Documents" gives "s", so a backslash is appended.
			string lastCharStdUserFolder = stdUserFolder.Remove(0, stdUserFolder.Length - 1);
			if (lastCharStdUserFolder == "\\")
			{
				stdUserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			else
			{
				// The folder must end in a backslash, because file names are appended to it
				// directly when the download path is built.
				stdUserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\";
			}

			TextboxTargetPath.Text = stdUserFolder;
			btnTargetPath.ToolTip = stdUserFolder;
		}

		/// <summary>
		/// Loads the saved download folder. If the registry key is missing, OpenSubKey returns null
		/// and GetValue throws, so the catch creates the key and stores the current folder instead.
		/// </summary>
		public void InitControl()
		{
			string downloadKeyName = mainWindow.g_sAppRegKey + "\\Download";
			try
			{
				using (RegistryKey rgDownload = Registry.CurrentUser.OpenSubKey(downloadKeyName))
				{
					TextboxTargetPath.Text = (string)rgDownload.GetValue("Path");
				}
			}
			catch
			{
				using (RegistryKey rgDownload = Registry.CurrentUser.CreateSubKey(downloadKeyName))
				{
					rgDownload.SetValue("Path", TextboxTargetPath.Text);
				}
			}
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it, so this saves the folder whether or not
		/// InitControl has stored one before.
		/// </summary>
		public void CloseControl()
		{
			string downloadKeyName = mainWindow.g_sAppRegKey + "\\Download";
			using (RegistryKey rgDownload = Registry.CurrentUser.CreateSubKey(downloadKeyName))
			{
				rgDownload.SetValue("Path", TextboxTargetPath.Text);
			}
		}

		private void btnTargetPath_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog fb = new System.Windows.Forms.FolderBrowserDialog();
			// The dialog opens at the documents folder rather than the current target path.
			fb.SelectedPath = stdUserFolder;
			if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				string newTargetPath = fb.SelectedPath;
				string lastCharTargetPath = newTargetPath.Remove(0, newTargetPath.Length - 1);
				// A root such as "D:\" already ends in a backslash and is kept as it is;
				// "D:\Videos" becomes "D:\Videos\".
				if (lastCharTargetPath != "\\")
				{
					newTargetPath = newTargetPath + "\\";
				}

				TextboxTargetPath.Text = newTargetPath;
				btnTargetPath.ToolTip = newTargetPath;
			}
		}

		private void btnAddLink_Click(object sender, RoutedEventArgs e)
		{
			string vidurl = txtVideoLink.Text;
			// An empty box is ignored; any other text is handed on and checked there.
			if (vidurl.Length <= 0)
			{
				return;
			}

			AddItemToDownloadList(vidurl);
		}

		private void txtVideoLink_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				btnAddLink_Click(sender, e);
			}
		}

		/// <summary>
		/// Loads the message texts from iCon.xml in the application folder. A URL the portal
		/// checker rejects gets a non-modal message and is never parsed.
		/// </summary>
		public void AddItemToDownloadList(string inputurl)
		{
			string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
			sFullPath += "iCon.xml";
			XmlDocument settings = new XmlDocument();
			settings.Load(sFullPath);
			XmlElement root = settings.DocumentElement;

			bool bURLIsOk = mainWindow.PortalChecker.IsPortalDownloadable(inputurl);
			if (!bURLIsOk)
			{
				XmlNode node_txt = root.SelectSingleNode("/iCon/Messages/@MSG_NOT_DOWNLOADABLE");
				wndMessage wnd = new wndMessage(node_txt.Value);
				wnd.Show();

				return;
			}
			// The worker is handed the URL, not the text box. Each link is parsed with its own
			// finder, so a link added while another is parsed keeps its own results.
			CFlvFinder finder = new CFlvFinder();
			finder.Init(mainWindow.g_sAppCompany, mainWindow.g_sAppTitle);

			// The field holds only the latest worker. Earlier workers keep running, and each one
			// still reports to the completion handler.
			WorkerLinkParser = new BackgroundWorker();
			WorkerLinkParser.DoWork += new System.ComponentModel.DoWorkEventHandler(WorkerLinkParser_DoWork);
			WorkerLinkParser.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(WorkerLinkParser_RunWorkerCompleted);
			WorkerLinkParser.RunWorkerAsync(Tuple.Create(inputurl, finder));
		}

		/// <summary>
		/// Runs off the UI thread. The result is set only when parsing succeeds; on failure or an
		/// exception it stays null, and the completion handler reports that as an invalid link.
		/// </summary>
		private void WorkerLinkParser_DoWork(object sender, DoWorkEventArgs e)
		{
			Tuple<string, CFlvFinder> link = (Tuple<string, CFlvFinder>)e.Argument;
			try
			{
				if (link.Item2.GetFLVVideoUrl(link.Item1))
				{
					e.Result = link;
				}
			}
			catch
			{
			}
		}

		private void WorkerLinkParser_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the UI thread because the worker was started there, so controls can be
			// updated here. The fields are set from this link's own result.
			Tuple<string, CFlvFinder> link = e.Result as Tuple<string, CFlvFinder>;
			bUrlFound = link != null;
			if (bUrlFound)
			{
				// Both fields must be set before AddVideoToDownloadList, because that method reads
				// the title, file link and input URL from them.
				sCurInputUrl = link.Item1;
				flvFinder = link.Item2;
				AddVideoToDownloadList();

				txtVideoLink.Text = null;

				string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
				sFullPath += "iCon.xml";
				XmlDocument settings = new XmlDocument();
				settings.Load(sFullPath);
				XmlElement root = settings.DocumentElement;

				System.Xml.XmlNode node_txt = root.SelectSingleNode("/iCon/Messages/@MSG_URL_ADDED");
				wndMessage wnd = new wndMessage(node_txt.Value);
				wnd.ShowDialog();
			}
			else
			{
				string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
				sFullPath += "iCon.xml";
				XmlDocument settings = new XmlDocument();
				settings.Load(sFullPath);
				XmlElement root = settings.DocumentElement;

				System.Xml.XmlNode node_txt = root.SelectSingleNode("/iCon/Messages/@TXT_INVALID_LINK");
				wndMessage wnd = new wndMessage(node_txt.Value);
				wnd.ShowDialog();
			}
		}

		/// <summary>
		/// The title becomes the file name. Characters Windows forbids in file names, plus newlines
		/// and tabs, become spaces, and a few HTML entities are decoded.
		/// </summary>
		private void AddVideoToDownloadList()
		{
			// Uses the title and URL of the link whose parse has just completed.
			string sFlashVideoTitle = flvFinder.sFLVVideoTitle;
			sFlashVideoTitle = sFlashVideoTitle.Replace("\\", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("/", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("|", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace(":", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("*", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("?", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("<", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace(">", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("\"", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("\n", " ");
			sFlashVideoTitle = sFlashVideoTitle.Replace("\t", " ");

			sFlashVideoTitle = sFlashVideoTitle.Replace("&auml;", "ae");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&Auml;", "Ae");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&ouml;", "oe");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&Ouml;", "Oe");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&uuml;", "ue");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&Uuml;", "Ue");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&szlig;", "ss");
			// "&amp;" is decoded after the umlauts, so "&amp;auml;" ends up as the literal
			// "&auml;", not "ae". Example: "A: B &amp; C" becomes "A  B & C".
			sFlashVideoTitle = sFlashVideoTitle.Replace("&amp;", "&");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&#039;", "'");
			sFlashVideoTitle = sFlashVideoTitle.Replace("&#39;", "'");

			FlashVideo video = new FlashVideo();
			video.FileName = sFlashVideoTitle;
			video.InputUrl = sCurInputUrl;
			video.FileLink = flvFinder.sFLVVideoUrl;
			video.IsSelected = true;
			video.ProgressValue = 0.0;
			video.Status = "-";

			((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource).Add(video);

			// If auto-start is on, this starts the queue. During a running download the call
			// returns at once, and the new row is still reached, because DownloadVideo reads
			// Items.Count on each step.
			if (mainWindow.ucSettings.checkBoxStartDownload.IsChecked == true)
			{
				btnStartDownload_Click(null, null);
			}
		}

		/// <summary>
		/// Refuses to start while a run is active, with an empty list, or when the target folder
		/// does not exist. Otherwise it swaps the buttons and begins scanning from row 0.
		/// </summary>
		private void btnStartDownload_Click(object sender, RoutedEventArgs e)
		{
			if (bDownloading == true)
			{
				return;
			}


			int totalVideos = listViewDownload.Items.Count;
			if (totalVideos <= 0)
			{
				return;
			}

			bDownloading = true;
			mainWindow.g_bDownloadVideo = true;

			string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
			sFullPath += "iCon.xml";
			XmlDocument settings = new XmlDocument();
			settings.Load(sFullPath);
			XmlElement root = settings.DocumentElement;

			DirectoryInfo tpath = new DirectoryInfo(TextboxTargetPath.Text);
			if (tpath.Exists == false)
			{
				bDownloading = false;
				mainWindow.g_bDownloadVideo = false;

				System.Xml.XmlNode node_txt = root.SelectSingleNode("/iCon/Messages/@TXT_INVALID_PATH");
				wndMessage wnd = new wndMessage(node_txt.Value);
				wnd.ShowDialog();

				return;
			}

			btnStartDownload.Visibility = Visibility.Hidden;
			btnStopDownload.Visibility = Visibility.Visible;

			DownloadIndex = 0;
			DownloadVideo();
		}

		/// <summary>
		/// Starts the download of the next checked row with a valid link, or ends the run. It is
		/// called by Start and again from each completion callback, so each call starts at most one
		/// download.
		/// </summary>
		private void DownloadVideo()
		{
			bool bContinue = false;
			// Advances DownloadIndex to the first checked row at or after it. With rows
			// [unchecked, checked, checked] and index 0, it stops at 1; if there is none, the
			// index ends at Count.
			while (bContinue == false)
			{
				if (listViewDownload.Items.Count > DownloadIndex)
				{
					FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex];
					if (curvideo.IsSelected == true)
					{
						break;
					}
				}
				else
				{
					break;
				}
				DownloadIndex += 1;
			}

			if (listViewDownload.Items.Count > DownloadIndex)
			{
				Uri video_link = null;
				FlashVideo curvideo = null;

				bool bLinkValid = false;
				// Rows whose FileLink is not a valid absolute URI are skipped, and so are unchecked
				// rows after them. If the end of the list is reached this way, the run stops and
				// the UI is reset.
				while (bLinkValid == false)
				{
					curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex];
					try
					{
						video_link = new Uri(curvideo.FileLink);
						bLinkValid = true;
					}
					catch
					{
						DownloadIndex += 1;
						// The skip goes on to the next checked row, as the scan above does.
						while (DownloadIndex < listViewDownload.Items.Count && ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex].IsSelected != true)
						{
							DownloadIndex += 1;
						}

						if (DownloadIndex >= listViewDownload.Items.Count)
						{
							DownloadIndex = 0;
							listViewDownload.SelectedIndex = DownloadIndex;

							btnStartDownload.Visibility = Visibility.Visible;
							btnStopDownload.Visibility = Visibility.Hidden;

							bDownloading = false;
							mainWindow.g_bDownloadVideo = false;

							return;
						}
					}
				}



				// Taken files get a counter. If "Clip.flv" exists, "Clip 1.flv" is tried, then
				// "Clip 2.flv", and so on.
				string targetfileName = TextboxTargetPath.Text + curvideo.FileName + ".flv";

				FileInfo targetfileInfo = new FileInfo(targetfileName);
				int counter = 0;
				while (targetfileInfo.Exists == true)
				{
					counter += 1;
					targetfileName = TextboxTargetPath.Text + curvideo.FileName + " " + counter + ".flv";
					targetfileInfo = new FileInfo(targetfileName);
				}


				// Each download gets a new client whose callbacks are raised on the UI thread, so
				// they can touch the list rows. The request sends a fixed browser user-agent
				// header.
				VideoDownloadClient = new WebClient();
				VideoDownloadClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
				VideoDownloadClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompletedCallback);
				VideoDownloadClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)");
				sCurDownloadPath = targetfileName;
				VideoDownloadClient.DownloadFileAsync(video_link, targetfileName);

				// Incremented after the start, so during the download the callbacks find the
				// active row at DownloadIndex - 1.
				DownloadIndex += 1;
			}
			else
			{
				// Reached after Stop or Delete All has set the index to Count. The partly written
				// file of the cancelled download is then deleted.
				if (bDownloadCanceled == true)
				{
					bDownloadCanceled = false;
					File.Delete(sCurDownloadPath);
				}

				DownloadIndex = 0;
				listViewDownload.SelectedIndex = DownloadIndex;

				btnStartDownload.Visibility = Visibility.Visible;
				btnStopDownload.Visibility = Visibility.Hidden;

				bDownloading = false;
				mainWindow.g_bDownloadVideo = false;
			}
		}

		/// <summary>
		/// Ignored after a cancel, so that a cleared list is never indexed.
		/// </summary>
		private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
		{
			if (bDownloadCanceled == true)
			{
				return;
			};
			FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex - 1];
			curvideo.ProgressValue = e.ProgressPercentage;
		}

		/// <summary>
		/// Handles three cases: an error removes the file and sets the failed status; success sets
		/// 100 percent and the done status; a cancel leaves the row untouched. In each case
		/// DownloadVideo then moves the chain on.
		/// </summary>
		private void DownloadFileCompletedCallback(object sender, AsyncCompletedEventArgs e)
		{
			if (bDownloadCanceled == false && e.Error != null)
			{
				// A failed download leaves no broken file, and its row stays checked for the next
				// Start.
				File.Delete(sCurDownloadPath);
				((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex - 1].Status = App.GetText("/iCon/Download/@TXT_DL_FAILED");
			}
			else if (bDownloadCanceled == false)
			{
				FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[DownloadIndex - 1];
				curvideo.ProgressValue = 100;

				string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
				sFullPath += "iCon.xml";
				XmlDocument settings = new XmlDocument();
				settings.Load(sFullPath);
				XmlElement root = settings.DocumentElement;


				System.Xml.XmlNode node_txt = root.SelectSingleNode("/iCon/Download/@TXT_DL_DONE");
				curvideo.Status = node_txt.Value;
				// Unchecking the finished row stops a later Start from downloading it again.
				curvideo.IsSelected = false;
			}
			DownloadVideo();
		}

		/// <summary>
		/// Returns when no download has been started yet. Setting the index to Count sends the
		/// following DownloadVideo call into the end branch, which deletes the partial file and
		/// resets the buttons.
		/// </summary>
		private void btnStopDownload_Click(object sender, RoutedEventArgs e)
		{
			if (this.VideoDownloadClient == null)
			{
				return;
			}

			VideoDownloadClient.CancelAsync();
			bDownloadCanceled = true;

			DownloadIndex = listViewDownload.Items.Count;
		}

		/// <summary>
		/// Acts on the row highlighted in the list (SelectedIndex), not on the row's check box.
		/// </summary>
		private void menuCheckItem_Click(object sender, RoutedEventArgs e)
		{
			if (listViewDownload.Items.Count <= 0)
			{
				return;
			}
			if (listViewDownload.SelectedIndex < 0 || listViewDownload.SelectedIndex >= listViewDownload.Items.Count)
			{
				return;
			}

			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			int index = listViewDownload.SelectedIndex;
			FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[index];
			curvideo.IsSelected = true;
		}

		private void menuUncheckItem_Click(object sender, RoutedEventArgs e)
		{
			if (listViewDownload.Items.Count <= 0)
			{
				return;
			}
			if (listViewDownload.SelectedIndex < 0 || listViewDownload.SelectedIndex >= listViewDownload.Items.Count)
			{
				return;
			}

			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			int index = listViewDownload.SelectedIndex;
			FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[index];
			curvideo.IsSelected = false;
		}

		private void menuCheckAll_Click(object sender, RoutedEventArgs e)
		{
			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			for (int i = 0; i < numItems; i++)
			{
				FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[i];
				curvideo.IsSelected = true;
			}
		}

		private void menuUncheckAll_Click(object sender, RoutedEventArgs e)
		{
			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			for (int i = 0; i < numItems; i++)
			{
				FlashVideo curvideo = ((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource)[i];
				curvideo.IsSelected = false;
			}
		}

		private void menuDeleteItem_Click(object sender, RoutedEventArgs e)
		{
			if (listViewDownload.Items.Count <= 0)
			{
				return;
			}
			if (listViewDownload.SelectedIndex < 0 || listViewDownload.SelectedIndex >= listViewDownload.Items.Count)
			{
				return;
			}

			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			int index = listViewDownload.SelectedIndex;

			// The row that is currently downloading (index DownloadIndex - 1) is not removed while
			// a client exists, since the callbacks still address it by index. Removing a row above
			// it moves it up by one, so DownloadIndex follows.
			if (DownloadIndex != (index + 1) || this.VideoDownloadClient == null)
			{
				((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource).RemoveAt(index);
				if (index < DownloadIndex - 1)
				{
					DownloadIndex -= 1;
				}
			}

			ICollectionView view = CollectionViewSource.GetDefaultView(listViewDownload.ItemsSource);
			view.Refresh();
		}

		/// <summary>
		/// During a run, the download is cancelled and the index set to Count before clearing. The
		/// completion callback then ends the run instead of indexing the empty list. Errors from
		/// the cancel, such as a missing client, are swallowed.
		/// </summary>
		private void menuDeleteAll_Click(object sender, RoutedEventArgs e)
		{
			int numItems = listViewDownload.Items.Count;
			if (numItems == 0)
			{
				return;
			}

			if (bDownloading == true)
			{
				try
				{
					VideoDownloadClient.CancelAsync();
					bDownloadCanceled = true;

					DownloadIndex = listViewDownload.Items.Count;
					((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource).Clear();
				}
				catch
				{
				}
			}
			else
			{
				((ObservableCollection<FlashVideo>)listViewDownload.ItemsSource).Clear();
			}
		}

		/// <summary>
		/// The Delete key removes the highlighted row through the same rules as the context menu.
		/// </summary>
		private void listViewDownload_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Delete)
			{
				return;
			}
			menuDeleteItem_Click(sender, e);
		}

		/// <summary>
		/// Replaced by the finder of each successfully parsed link, so its title and URL always
		/// belong to the most recently completed parse.
		/// </summary>
		private CFlvFinder flvFinder = new CFlvFinder();

		private string stdUserFolder;
		private bool bUrlFound;

		private string sCurInputUrl;

		private BackgroundWorker WorkerLinkParser;

		/// <summary>
		/// Not set back to null after a run, so it holds the client of the last download started.
		/// </summary>
		private WebClient VideoDownloadClient;
		private bool bDownloadCanceled;
		private bool bDownloading;
		/// <summary>
		/// Row scan position. While a file downloads, it is one past that file's row; after a run
		/// it is 0.
		/// </summary>
		private int DownloadIndex;

		/// <summary>
		/// Path of the last download started; a failed or cancelled download's file is deleted by
		/// this path.
		/// </summary>
		private string sCurDownloadPath;
	}
}
