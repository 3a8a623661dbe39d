/*
 * Reports an update check and can fetch the new setup. Download starts an asynchronous WebClient
 * transfer into the temp folder; on success the path lands in m_sTempUpdatePath and DialogResult
 * becomes true. UpdateDownloadClient, shared with Window_Closing, is null whenever no transfer
 * belongs to an open window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;

namespace iCon
{
	public partial class wndUpdate : Window
	{
		/// <summary>
		/// Set only after an error-free download, just before DialogResult becomes true.
		/// </summary>
		public string m_sTempUpdatePath;

		// Window1 opens the automatic check only when a new version was found.
		public wndUpdate(string url, int remainingDays)
			: this(url, remainingDays, Window1.UpdateState.NewVersionFound)
		{
		}

		public wndUpdate(string url, int remainingDays, Window1.UpdateState state)
		{
			InitializeComponent();

			sUpdateUrl = url;

			string sMessage;
			bool bCanDownload = false;
			switch (state)
			{
				case Window1.UpdateState.NoVersionFound:
					sMessage = "TXT_NO_VERSION";
					break;
				case Window1.UpdateState.NoNewVersionFound:
					sMessage = "TXT_NO_NEW_VERSION";
					break;
				// Any other state, NewVersionFound included: a count other than 0, negative ones
				// too, offers the download.
				default:
					// No remaining update days: the licence no longer covers new versions.
					if (remainingDays == 0)
					{
						sMessage = "TXT_UPDATE_EXPIRED";
					}
					else
					{
						sMessage = "TXT_NEW_VERSION";
						bCanDownload = true;
					}
					break;
			}

			txtMessage.Text = GetText(sMessage);

			if (bCanDownload)
			{
				btnDownload.Visibility = Visibility.Visible;
				btnClose.Content = "Cancel";
			}
		}

		private string GetText(string name)
		{
			// TXT_NEW_VERSION, for example, is looked up as "/iCon/Update/@TXT_NEW_VERSION".
			return App.GetText("/iCon/Update/@" + name);
		}

		private void btnDownload_Click(object sender, RoutedEventArgs e)
		{
			// Disabled so a second click cannot start a second client over the first.
			btnDownload.IsEnabled = false;
			progressDownload.Value = 0;
			progressDownload.Visibility = Visibility.Visible;

			try
			{
				Uri updateUri = new Uri(sUpdateUrl);
				// A URL ending in /setup.exe saves as setup.exe in the temp folder; GetTempPath
				// ends with a separator.
				sDownloadPath = Path.GetTempPath() + Path.GetFileName(updateUri.LocalPath);

				UpdateDownloadClient = new WebClient();
				UpdateDownloadClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
				UpdateDownloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompletedCallback);
				UpdateDownloadClient.DownloadFileAsync(updateUri, sDownloadPath);
			}
			catch
			{
				// A malformed URL or a synchronous failure lands here; clearing the client keeps
				// Window_Closing from cancelling it.
				UpdateDownloadClient = null;
				ShowDownloadFailed();
			}
		}

		private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
		{
			progressDownload.Value = e.ProgressPercentage;
		}

		private void DownloadFileCompletedCallback(object sender, AsyncCompletedEventArgs e)
		{
			// Window_Closing drops the client: the window is closed and must not be touched.
			if (UpdateDownloadClient == null)
			{
				DeletePartialFile();
				return;
			}
			// Cleared first so a later close doesn't cancel a finished transfer.
			UpdateDownloadClient = null;

			if (e.Error != null)
			{
				DeletePartialFile();
				ShowDownloadFailed();
				return;
			}

			m_sTempUpdatePath = sDownloadPath;
			DialogResult = true;
		}

		private void ShowDownloadFailed()
		{
			txtMessage.Text = GetText("TXT_NO_VERSION");
			progressDownload.Visibility = Visibility.Collapsed;
			btnDownload.Visibility = Visibility.Collapsed;
			btnClose.Content = "OK";
		}

		private void DeletePartialFile()
		{
			try
			{
				File.Delete(sDownloadPath);
			}
			catch
			{
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (UpdateDownloadClient != null)
			{
				// CancelAsync still raises DownloadFileCompleted, which sees the null field and
				// only deletes the partial file.
				UpdateDownloadClient.CancelAsync();
				UpdateDownloadClient = null;
			}
		}

		private string sUpdateUrl;
		private string sDownloadPath;
		private WebClient UpdateDownloadClient;
	}
}
