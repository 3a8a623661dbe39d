using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace VideoSites
{
	/// <summary>
	/// Finds the FLV video link and the title in a portal's video page.
	/// </summary>
	public class CFlvFinder
	{
		public string sFLVVideoUrl;
		public string sFLVVideoTitle;

		private string sUserAgent;

		// An absolute http(s) link ending in ".flv", plain or URL-encoded (as in flash variables).
		private static readonly Regex PlainLink = new Regex(@"https?://[^\s""'<>()]+?\.flv(?![\w%.])", RegexOptions.IgnoreCase);
		private static readonly Regex EncodedLink = new Regex(@"https?%3A%2F%2F[^\s""'<>()&]+?\.flv(?![\w%.])", RegexOptions.IgnoreCase);
		private static readonly Regex PageTitle = new Regex(@"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		public void Init(string company, string title)
		{
			sUserAgent = company + " " + title;
		}

		/// <summary>
		/// Loads the page and is true when it holds a FLV link; a failed request throws.
		/// </summary>
		public bool GetFLVVideoUrl(string pageUrl)
		{
			WebClient client = new WebClient();
			client.Encoding = Encoding.UTF8;
			client.Headers.Add("user-agent", sUserAgent);
			string page = client.DownloadString(pageUrl);

			Match link = PlainLink.Match(page);
			string url = link.Success ? link.Value : null;
			if (url == null)
			{
				link = EncodedLink.Match(page);
				if (!link.Success)
				{
					return false;
				}
				url = Uri.UnescapeDataString(link.Value);
			}

			Match title = PageTitle.Match(page);
			sFLVVideoUrl = url;
			// The title on one line: each line break (CRLF, LF or CR) becomes a space.
			sFLVVideoTitle = title.Success ? Regex.Replace(title.Groups[1].Value.Trim(), @"\r\n?|\n", " ") : "";
			return true;
		}
	}
}
