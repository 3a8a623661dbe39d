// Stand-in for the vendor's HDX4 video-site components: CVideoSitesWatcher (which portals iCon can
// download from) and CVideoSitesFinder. Their online updates of the portal list and of the
// video-site definitions can't be had, so CheckVideoPortals and CheckVideoSitesDLL do nothing.
using System;

namespace HDX4VideoSitesWatcher
{
	public class CVideoSitesWatcher
	{
		// The portals that Window1's portal buttons open.
		private static readonly string[] Portals = { "blip.tv", "clipfish.de", "dailymotion.com", "video.google.com", "ifilm.com",
			"metacafe.com", "myspace.com", "myvideo.de", "sevenload.com", "video.yahoo.com", "youtube.com" };

		public void CheckVideoPortals(string company, string title)
		{
		}

		/// <summary>
		/// True for an absolute http(s) link to one of the portals or to a sub-domain of one.
		/// </summary>
		public bool IsPortalDownloadable(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return false;
			}
			string host = uri.Host.ToLowerInvariant();
			foreach (string portal in Portals)
			{
				if (host == portal || host.EndsWith("." + portal))
				{
					return true;
				}
			}
			return false;
		}
	}
}

namespace HDX4VideoSites
{
	public class CVideoSitesFinder
	{
		public void CheckVideoSitesDLL(string company, string title)
		{
		}
	}
}
