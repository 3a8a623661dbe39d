using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Win32;

using VideoDVDListData;

namespace iCon
{
	/// <summary>
	/// What ctrlConvertAudio and ctrlConvertVideo share: the player behind Window1's top bar, the
	/// panel's MediaReveal, Add files and the title rows' TitleNode toggle.
	/// </summary>
	public abstract class ctrlMediaPanel : UserControl
	{
		protected Window1 mainWindow;
		protected MediaReveal mediaReveal;
		protected MediaPlayer player = new MediaPlayer();

		private DispatcherTimer playerTimer = new DispatcherTimer();
		private bool bPositionHeld;

		public ctrlMediaPanel()
		{
			mainWindow = Application.Current.MainWindow as Window1;

			playerTimer.Interval = TimeSpan.FromMilliseconds(500);
			playerTimer.Tick += new EventHandler(playerTimer_Tick);
		}

		protected abstract ListView MediaList { get; }

		protected ObservableCollection<VideoDVDListItem> MediaItems
		{
			get { return (ObservableCollection<VideoDVDListItem>)MediaList.ItemsSource; }
		}

		public void InitControl()
		{
			try
			{
				mediaReveal = new MediaReveal();
			}
			catch
			{
				// Without the vendor's component the panel lists files without analysing them.
				mediaReveal = null;
			}
		}

		public void CloseControl()
		{
			PlayerStop();
		}

		protected void AddFiles(string filter)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Multiselect = true;
			dlg.Filter = filter;
			if (dlg.ShowDialog() != true)
			{
				return;
			}

			foreach (string path in dlg.FileNames)
			{
				VideoDVDListItem item = new VideoDVDListItem();
				item.FileName = Path.GetFileName(path);
				item.FileLink = path;
				if (mediaReveal != null)
				{
					if (mediaReveal.IsDRM(path))
					{
						ShowMessage("MSG_DRM_PROTECTED");
						continue;
					}

					// AnalyzeFile returns early for .flv and keeps the previous file's values, so
					// they are cleared first: such a file then shows none.
					mediaReveal.sFileDuration = null;
					mediaReveal.sMetaTitle = null;
					mediaReveal.sScreenSize = null;
					mediaReveal.sFramerate = null;
					mediaReveal.AnalyzeFile(path);
					ShowAnalysis(item);
				}
				MediaItems.Add(item);
			}
		}

		protected virtual void ShowAnalysis(VideoDVDListItem item)
		{
			item.FileDuration = mediaReveal.sFileDuration;
			item.MetaTitle = mediaReveal.sMetaTitle;
		}

		/// <summary>
		/// The VIDEO_TS.IFO file of a disc, or null. DVD rows come only from the analysis, so
		/// without MediaReveal there is nothing to choose.
		/// </summary>
		protected string ChooseDVD()
		{
			if (mediaReveal == null)
			{
				return null;
			}

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "DVD|VIDEO_TS.IFO";
			if (dlg.ShowDialog() != true)
			{
				return null;
			}
			return dlg.FileName;
		}

		protected void ShowMessage(string name)
		{
			wndMessage wnd = new wndMessage(App.GetText("/iCon/Messages/@" + name));
			wnd.ShowDialog();
		}

		/// <summary>
		/// A title row's "+" opens the chapter rows that AnalyzeVideoDVD/AnalyzeAudioDVD added
		/// right after it, "-" closes them. File and CD rows have no TitleNode.
		/// </summary>
		protected void TitleNode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			VideoDVDListItem title = ((FrameworkElement)sender).DataContext as VideoDVDListItem;
			if (title == null || title.TitleNode == null)
			{
				return;
			}

			bool bOpen = title.TitleNode == "+";
			title.TitleNode = bOpen ? "-" : "+";
			int index = MediaItems.IndexOf(title);
			for (int i = index + 1; i <= index + title.iNumberOfChapters && i < MediaItems.Count; i++)
			{
				MediaItems[i].Visibility = bOpen ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool PlayerPlay()
		{
			VideoDVDListItem item = MediaList.SelectedItem as VideoDVDListItem;
			if (item == null)
			{
				return false;
			}

			bPositionHeld = false;
			player.Open(new Uri(item.FileLink));
			player.Volume = mainWindow.slider.Value / 100;
			player.Play();

			mainWindow.playerInfoTitle.Text = item.FileName;
			mainWindow.playerInfoDuration.Text = "";
			mainWindow.playerPosSlider.Value = 0;
			playerTimer.Start();
			return true;
		}

		public void PlayerStop()
		{
			playerTimer.Stop();
			// Window1 also calls this at start-up and on every panel switch, when nothing is open.
			if (player.Source != null)
			{
				player.Stop();
				player.Close();
			}
		}

		public void PlayerBack()
		{
			PlayNextVisibleRow(-1);
		}

		public void PlayerNext()
		{
			PlayNextVisibleRow(1);
		}

		public void PlayerSetVolume()
		{
			player.Volume = mainWindow.slider.Value / 100;
		}

		public void PlayerPositionInit()
		{
			bPositionHeld = true;
		}

		public void PlayerPositionSet()
		{
			bPositionHeld = false;
			if (player.NaturalDuration.HasTimeSpan)
			{
				long ticks = player.NaturalDuration.TimeSpan.Ticks;
				player.Position = TimeSpan.FromTicks((long)(ticks * mainWindow.playerPosSlider.Value / 100));
			}
		}

		// Collapsed chapter rows are stepped over. The row is started only while the player plays
		// (its timer runs exactly then); when stopped, only the selection moves.
		private void PlayNextVisibleRow(int step)
		{
			for (int i = MediaList.SelectedIndex + step; i >= 0 && i < MediaItems.Count; i += step)
			{
				if (MediaItems[i].Visibility == Visibility.Visible)
				{
					MediaList.SelectedIndex = i;
					if (playerTimer.IsEnabled)
					{
						PlayerPlay();
					}
					return;
				}
			}
		}

		private void playerTimer_Tick(object sender, EventArgs e)
		{
			if (bPositionHeld || !player.NaturalDuration.HasTimeSpan)
			{
				return;
			}

			TimeSpan length = player.NaturalDuration.TimeSpan;
			TimeSpan position = player.Position;
			mainWindow.playerInfoDuration.Text = FormatTime(position) + " / " + FormatTime(length);
			if (length.Ticks > 0)
			{
				mainWindow.playerPosSlider.Value = position.Ticks * 100.0 / length.Ticks;
			}
		}

		private static string FormatTime(TimeSpan time)
		{
			return String.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}
