/*
 * Photo panel: each picked file is read into a PhotoFileListItem and added to the collection
 * behind listViewPhoto, and a file the WPF decoder can't open is left out without a message.
 * InitControl and CloseControl have nothing to set up or save.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Microsoft.Win32;

using PhotoFileListData;

namespace iCon
{
	public partial class ctrlConvertPhoto : UserControl
	{
		public ctrlConvertPhoto()
		{
			InitializeComponent();
		}

		public void InitControl()
		{
		}

		public void CloseControl()
		{
		}

		private void btnAddPhotos_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Multiselect = true;
			dlg.Filter = "Photos|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|All files|*.*";
			if (dlg.ShowDialog() != true)
			{
				return;
			}

			foreach (string path in dlg.FileNames)
			{
				PhotoFileListItem item = new PhotoFileListItem();
				// The row is filled before it is added, so a rejected file never appears in the
				// list.
				if (ReadPhoto(path, item))
				{
					((ObservableCollection<PhotoFileListItem>)listViewPhoto.ItemsSource).Add(item);
				}
			}
		}

		/// <summary>
		/// Fills the row before it is listed. False when the file is no picture the decoder can read.
		/// </summary>
		private bool ReadPhoto(string path, PhotoFileListItem item)
		{
			FileInfo fi = new FileInfo(path);
			item.FileName = fi.Name;
			item.FileLink = path;
			item.FileFormat = fi.Extension.TrimStart('.').ToUpper();
			item.FileSizeInBytes = fi.Length;
			// Rounded up to whole kilobytes: 1 byte and 1024 bytes give "1 KB", 1025 bytes give "2
			// KB", an empty file "0 KB".
			item.FileSize = String.Format("{0:N0} KB", (fi.Length + 1023) / 1024);
			item.FileDateLastChanged = fi.LastWriteTime.ToString();

			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				BitmapFrame frame;
				try
				{
					// With BitmapCacheOption.None the frame reads from the stream on demand, so
					// its size and metadata are taken inside the using block while the file is
					// open.
					BitmapDecoder decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
					// Only the first frame is read, also for GIF or TIFF files holding several.
					frame = decoder.Frames[0];
					item.FileResolution = frame.PixelWidth + " x " + frame.PixelHeight;
				}
				catch
				{
					return false;
				}

				// Formats without these metadata (BMP, PNG, ...) throw or give null here.
				try
				{
					BitmapMetadata metadata = frame.Metadata as BitmapMetadata;
					if (metadata != null)
					{
						item.FileCaptureDate = metadata.DateTaken;
						item.FileSoftware = metadata.ApplicationName;
						item.FileCamera = metadata.CameraModel;
					}
				}
				catch
				{
				}
			}
			// Set after a successful decode even when no metadata were found, so the flag means
			// the row has been read.
			item.ExifLoaded = true;
			return true;
		}
	}
}
