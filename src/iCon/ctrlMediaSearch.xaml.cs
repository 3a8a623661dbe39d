/*
 * Searches video portals: each Portal entry in iCon.xml gives a URL template that gets the escaped
 * search text, and a BackgroundWorker downloads and parses every feed as Media RSS into plain
 * result objects. Back on the UI thread, the completion handler builds one group header and one
 * thumbnail per item in wrapPanelResults, but only for the most recently started worker. A
 * thumbnail click opens its player link in ucPortalView, and its context menu hands the item link
 * to ucDownload's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml;

namespace iCon
{
	public partial class ctrlMediaSearch : UserControl
	{
		Window1 mainWindow;

		public ctrlMediaSearch()
		{
			InitializeComponent();

			mainWindow = Application.Current.MainWindow as Window1;
		}

		public void InitControl()
		{
		}

		public void CloseControl()
		{
		}

		private void txtSearchString_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter starts the search just as the button does.
			if (e.Key == Key.Return)
			{
				btnStartSearch_Click(sender, e);
			}
		}

		public void btnStartSearch_Click(object sender, RoutedEventArgs e)
		{
			string text = txtSearchString.Text.Trim();
			// Blank or whitespace-only text starts nothing; the animation and the results stay as
			// they were.
			if (text.Length <= 0)
			{
				return;
			}

			searchAnimation.Visibility = Visibility.Visible;

			// A new search replaces a running one: the older worker's result is dropped on
			// completion.
			WorkerSearch = new BackgroundWorker();
			WorkerSearch.DoWork += new DoWorkEventHandler(WorkerSearch_DoWork);
			WorkerSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerSearch_RunWorkerCompleted);
			WorkerSearch.RunWorkerAsync(text);
		}

		private void WorkerSearch_DoWork(object sender, DoWorkEventArgs e)
		{
			// iCon.xml is read again for each search, so portal entries changed in it apply to the
			// next search.
			string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
			sFullPath += "iCon.xml";
			XmlDocument settings = new XmlDocument();
			settings.Load(sFullPath);
			XmlElement root = settings.DocumentElement;

			// Escaped before it goes into the template, so "cats & dogs" becomes
			// "cats%20%26%20dogs" and cannot split the query.
			string escapedText = Uri.EscapeDataString((string)e.Argument);
			List<SearchPortal> portals = new List<SearchPortal>();
			foreach (XmlNode portalNode in root.SelectNodes("/iCon/Search/Portal"))
			{
				try
				{
					// The template's {0} takes the text; a portal without a Url or Name attribute
					// throws here or below and is skipped by the catch.
					string url = string.Format(portalNode.Attributes["Url"].Value, escapedText);
					SearchPortal portal = LoadFeed(url);
					// Set only after the feed loaded, so a failed portal adds nothing to the list.
					portal.Name = portalNode.Attributes["Name"].Value;
					portals.Add(portal);
				}
				catch
				{
					// A portal that can't be reached or parsed adds no group.
				}
			}
			// Portals in their iCon.xml order; when none could be loaded the list is empty and the
			// panel shows no groups.
			e.Result = portals;
		}

		private static SearchPortal LoadFeed(string url)
		{
			WebClient client = new WebClient();
			// Every portal request carries this fixed browser-style user agent.
			client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)");
			byte[] data = client.DownloadData(url);

			XmlDocument feed = new XmlDocument();
			// With no resolver, DTDs or external entities the feed refers to are not fetched.
			feed.XmlResolver = null;
			// Loaded from bytes so that the feed's own encoding declaration is used.
			feed.Load(new MemoryStream(data));

			XmlNamespaceManager ns = new XmlNamespaceManager(feed.NameTable);
			// The media prefix must be registered here, or every XPath below using it throws.
			ns.AddNamespace("media", "http://search.yahoo.com/mrss/");

			SearchPortal portal = new SearchPortal();
			// Only the RSS 2.0 layout is read; a feed with another root gives a portal with no
			// items.
			foreach (XmlNode itemNode in feed.SelectNodes("/rss/channel/item"))
			{
				// Media RSS elements may sit in the item, in a media:group or in media:community,
				// so they are looked up anywhere below the item.
				SearchItem item = new SearchItem();
				item.Title = GetText(itemNode, "title", ns);
				item.Duration = FormatDuration(GetText(itemNode, ".//media:content/@duration", ns));
				item.Views = GetText(itemNode, ".//media:statistics/@views", ns);
				item.Rating = GetText(itemNode, ".//media:starRating/@average", ns);
				item.ThumbUrl = GetText(itemNode, ".//media:thumbnail/@url", ns);
				// The item's page link, later handed to the download list; EmbeddedLink is the
				// player link shown on a click.
				item.FileLink = GetText(itemNode, "link", ns);
				item.EmbeddedLink = GetText(itemNode, ".//media:player/@url", ns);
				portal.Items.Add(item);
			}
			return portal;
		}

		private static string GetText(XmlNode node, string xpath, XmlNamespaceManager ns)
		{
			// The first match in document order wins, so of several thumbnails or contents the
			// first one is used.
			XmlNode found = node.SelectSingleNode(xpath, ns);
			if (found == null)
			{
				return "";
			}
			return found.InnerText.Trim();
		}

		// The feed gives seconds, e.g. "205" is shown as "3:25" and "3725" as "1:02:05".
		private static string FormatDuration(string seconds)
		{
			double value;
			// Invariant culture, so "205.5" parses with its dot in any locale; a missing attribute
			// gives "" and yields "".
			if (!double.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return "";
			}
			TimeSpan time = TimeSpan.FromSeconds(Math.Floor(value));
			if (time.TotalHours >= 1)
			{
				// Hours are not capped at a day: 90061 seconds give TotalHours 25 and "25:01:01".
				return ((int)time.TotalHours).ToString() + time.ToString("\\:mm\\:ss");
			}
			// Minutes are not padded: 59 seconds give "0:59".
			return time.ToString("m\\:ss");
		}

		private void WorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// An older worker returns before touching the animation, so it keeps running for the
			// newer search.
			if (sender != WorkerSearch)
			{
				return;
			}
			searchAnimation.Visibility = Visibility.Collapsed;
			wrapPanelResults.Children.Clear();

			// When loading iCon.xml fails, the old results are already cleared and the panel stays
			// empty.
			if (e.Error != null)
			{
				return;
			}

			foreach (SearchPortal portal in (List<SearchPortal>)e.Result)
			{
				GroupSeperator.GSUserControl group = new GroupSeperator.GSUserControl();
				group.PortalName = portal.Name;
				// As wide as the panel, so each portal's thumbs start on a new line.
				group.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = wrapPanelResults });
				wrapPanelResults.Children.Add(group);

				foreach (SearchItem item in portal.Items)
				{
					ThumbContainer.UserControl1 thumb = new ThumbContainer.UserControl1();
					thumb.Margin = new Thickness(4);
					thumb.MovieLabel.Text = item.Title;
					thumb.MovieDuration.Text = item.Duration;
					thumb.MovieViews.Text = item.Views;
					thumb.MovieRating.Text = item.Rating;
					Uri thumbUri;
					// A thumbnail without a valid absolute URL keeps no picture.
					if (Uri.TryCreate(item.ThumbUrl, UriKind.Absolute, out thumbUri))
					{
						thumb.MovieThumb.Source = new BitmapImage(thumbUri);
					}
					thumb.FileLink = item.FileLink;
					thumb.EmbeddedLink = item.EmbeddedLink;
					thumb.ToolTip = item.Title;
					thumb.MouseLeftButtonDown += new MouseButtonEventHandler(thumb_MouseLeftButtonDown);

					MenuItem menuDownload = new MenuItem();
					menuDownload.Header = "Download";
					// The Tag lets the shared click handler find the thumbnail and its link.
					menuDownload.Tag = thumb;
					menuDownload.Click += new RoutedEventHandler(menuDownload_Click);
					thumb.ContextMenu = new ContextMenu();
					thumb.ContextMenu.Items.Add(menuDownload);

					wrapPanelResults.Children.Add(thumb);
				}
			}
		}

		private void thumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Handled, so the click does not reach Window1's DragMove.
			e.Handled = true;

			ThumbContainer.UserControl1 thumb = (ThumbContainer.UserControl1)sender;
			mainWindow.MakeVisible(mainWindow.ucPortalView);
			// An empty or invalid player link makes SetURL show a blank page.
			mainWindow.ucPortalView.SetURL(thumb.EmbeddedLink);
		}

		private void menuDownload_Click(object sender, RoutedEventArgs e)
		{
			ThumbContainer.UserControl1 thumb = (ThumbContainer.UserControl1)((MenuItem)sender).Tag;
			// An item whose feed had no link passes "" to the download list.
			mainWindow.ucDownload.AddItemToDownloadList(thumb.FileLink);
		}

		/// <summary>
		/// Results cross from the worker thread as plain strings; the controls are created only in
		/// the completion handler on the UI thread.
		/// </summary>
		private class SearchPortal
		{
			public string Name;
			public List<SearchItem> Items = new List<SearchItem>();
		}

		private class SearchItem
		{
			public string Title;
			public string Duration;
			public string Views;
			public string Rating;
			public string ThumbUrl;
			public string FileLink;
			public string EmbeddedLink;
		}

		/// <summary>
		/// Replaced by each search; the completion handler compares its sender with it.
		/// </summary>
		private BackgroundWorker WorkerSearch;
	}
}
