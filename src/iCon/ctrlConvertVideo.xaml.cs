/*
 * Video panel built on ctrlMediaPanel: lists video files and DVD titles in listViewVideoDVD, adds
 * screen size and frame rate to each analysed file row, and draws the shared player's picture into
 * imageVideo through a VideoDrawing. A DVD for which IsCSS is true is refused with a message
 * before any analysis.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using VideoDVDListData;

namespace iCon
{
	public partial class ctrlConvertVideo : ctrlMediaPanel
	{
		private VideoDrawing videoDrawing = new VideoDrawing();

		public ctrlConvertVideo()
		{
			InitializeComponent();

			// The picture is drawn from the shared player.
			videoDrawing.Player = player;
			// A 4:3 rectangle until MediaOpened gives the real size; the DrawingImage scales the
			// drawing, so only the ratio counts.
			videoDrawing.Rect = new Rect(0, 0, 4, 3);
			imageVideo.Source = new DrawingImage(videoDrawing);
			player.MediaOpened += new EventHandler(player_MediaOpened);
		}

		protected override ListView MediaList
		{
			get { return listViewVideoDVD; }
		}

		protected override void ShowAnalysis(VideoDVDListItem item)
		{
			// The base sets duration and title first; the two video fields come from the same
			// analysis call.
			base.ShowAnalysis(item);
			item.FileScreensize = mediaReveal.sScreenSize;
			item.FileFramerate = mediaReveal.sFramerate;
		}

		private void player_MediaOpened(object sender, EventArgs e)
		{
			// Keeps the video's own aspect ratio.
			if (player.NaturalVideoWidth > 0 && player.NaturalVideoHeight > 0)
			{
				// Audio-only media report zero here, so the previous rectangle stays.
				videoDrawing.Rect = new Rect(0, 0, player.NaturalVideoWidth, player.NaturalVideoHeight);
			}
		}

		private void btnAddFiles_Click(object sender, RoutedEventArgs e)
		{
			AddFiles("Video files|*.avi;*.mpg;*.mpeg;*.wmv;*.mp4;*.m4v;*.mov;*.mkv;*.flv|All files|*.*");
		}

		private void btnAddDVD_Click(object sender, RoutedEventArgs e)
		{
			string path = ChooseDVD();
			if (path == null)
			{
				return;
			}

			if (mediaReveal.IsCSS(path))
			{
				ShowMessage("MSG_CSS_PROTECTED");
				return;
			}

			try
			{
				mediaReveal.AnalyzeVideoDVD(this, path);
			}
			catch
			{
				// A failure of the component ends the analysis; the rows read so far stay.
			}
		}
	}
}
