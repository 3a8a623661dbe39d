using System;
using System.Net;

namespace EMUpdateClass
{
	/// <summary>
	/// Reads the update INI: section [pid] holds Version= and Url=, and Version is compared with the
	/// installed version.
	/// </summary>
	public class CEMUpdate
	{
		public bool bNewVersionFound;
		public bool bCurVersionFound;
		public bool bOldVersionFound;
		public string sUpdateUrl;

		private string sUserAgent;
		private string sIniUrl;
		private string sPID;
		private string sInstallVersion;

		public void Init(string company, string title, string iniUrl, string pid, string installVersion)
		{
			sUserAgent = company + " " + title;
			sIniUrl = iniUrl;
			sPID = pid;
			sInstallVersion = installVersion;
		}

		/// <summary>
		/// False when the INI can't be read. No section for the product, or no known install version,
		/// sets no flag.
		/// </summary>
		public bool UpdateCheck()
		{
			bNewVersionFound = bCurVersionFound = bOldVersionFound = false;
			string ini;
			try
			{
				WebClient client = new WebClient();
				client.Headers.Add("user-agent", sUserAgent);
				ini = client.DownloadString(sIniUrl);
			}
			catch
			{
				return false;
			}

			string sVersion = null, sUrl = null;
			bool bInSection = false;
			foreach (string rawLine in ini.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.StartsWith("["))
				{
					bInSection = string.Equals(line, "[" + sPID + "]", StringComparison.OrdinalIgnoreCase);
				}
				else if (bInSection && line.Contains("="))
				{
					string key = line.Substring(0, line.IndexOf('=')).Trim();
					string value = line.Substring(line.IndexOf('=') + 1).Trim();
					if (key.Equals("Version", StringComparison.OrdinalIgnoreCase))
					{
						sVersion = value;
					}
					else if (key.Equals("Url", StringComparison.OrdinalIgnoreCase))
					{
						sUrl = value;
					}
				}
			}

			Version available, installed;
			if (!Version.TryParse(sVersion, out available) || !Version.TryParse(sInstallVersion, out installed))
			{
				return true;
			}

			int cmp = available.CompareTo(installed);
			if (cmp > 0)
			{
				bNewVersionFound = true;
				// The setup is run once downloaded, so it is fetched over TLS only: an http link
				// is read as the same address over https.
				sUpdateUrl = sUrl != null && sUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? "https://" + sUrl.Substring(7) : sUrl;
			}
			else if (cmp == 0)
			{
				bCurVersionFound = true;
			}
			else
			{
				bOldVersionFound = true;
			}
			return true;
		}
	}
}
