/*
 * Audio panel built on ctrlMediaPanel: lists audio files, an audio DVD's rows and the tracks of
 * the first ready CD drive in listViewAudioDVD, adding each track's length when MediaReveal
 * loaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using VideoDVDListData;

namespace iCon
{
	public partial class ctrlConvertAudio : ctrlMediaPanel
	{
		public ctrlConvertAudio()
		{
			InitializeComponent();
		}

		protected override ListView MediaList
		{
			get { return listViewAudioDVD; }
		}

		private void btnAddFiles_Click(object sender, RoutedEventArgs e)
		{
			AddFiles("Audio files|*.mp3;*.wma;*.wav;*.m4a;*.aac;*.ogg;*.flac|All files|*.*");
		}

		private void btnAddDVD_Click(object sender, RoutedEventArgs e)
		{
			string path = ChooseDVD();
			if (path == null)
			{
				return;
			}

			try
			{
				mediaReveal.AnalyzeAudioDVD(this, path);
			}
			catch
			{
				// A failure of the component ends the analysis; the rows read so far stay.
			}
		}

		private void btnAddCD_Click(object sender, RoutedEventArgs e)
		{
			DriveInfo drive = null;
			// Only a drive with a readable disc counts; with none the click adds nothing.
			foreach (DriveInfo d in DriveInfo.GetDrives())
			{
				if (d.DriveType == DriveType.CDRom && d.IsReady)
				{
					drive = d;
					break;
				}
			}
			if (drive == null)
			{
				return;
			}

			string root = drive.RootDirectory.FullName;
			// The disc's tracks are the .cda files in the drive's root; sorting by name fixes the
			// order, and each track's index in it is passed to AnalyzeCD.
			string[] tracks = Directory.GetFiles(root, "*.cda");
			Array.Sort(tracks);
			for (int i = 0; i < tracks.Length; i++)
			{
				VideoDVDListItem item = new VideoDVDListItem();
				item.FileName = Path.GetFileName(tracks[i]);
				item.FileLink = tracks[i];
				// Null when the component failed to load in InitControl; tracks are then listed
				// with their names only.
				if (mediaReveal != null)
				{
					try
					{
						mediaReveal.AnalyzeCD(root, i);
						item.FileDuration = mediaReveal.sFileDuration;
					}
					catch
					{
						// AnalyzeCD lets the component's failure through: the track stays without
						// its length.
					}
				}
				MediaItems.Add(item);
			}
		}
	}
}
