using System;
using System.Windows;
using System.Windows.Controls;

namespace iCon
{
	public partial class ctrlPortalView : UserControl
	{
		public ctrlPortalView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the page at url; null (every panel switch) or a link that is no absolute URI
		/// leaves the view blank.
		/// </summary>
		public void SetURL(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				uri = new Uri("about:blank");
			}
			webBrowserPortal.Navigate(uri);
		}
	}
}
