/*
 * Tests CEMUpdate's ini-based update check against a LocalServer: Init gets the company, product,
 * ini URL, the section to read and the installed version; UpdateCheck returns whether the ini was
 * read, and the three flags and sUpdateUrl give the outcome.
 */
using EMUpdateClass;
using Xunit;

namespace iCon.Tests
{
	public class CEMUpdateTests
	{
		/// <summary>
		/// Only the section named by the product id counts; the higher version in [other] must be
		/// ignored.
		/// </summary>
		private const string Ini = "[other]\r\nVersion=9.0.0\r\nUrl=http://example.com/other.exe\r\n"
			+ "[istudio5_1]\r\nVersion=5.2.1\r\nUrl=http://example.com/setup_5_2_1.exe\r\n";

		private static CEMUpdate Check(string ini, string pid, string installVersion, out bool read)
		{
			CEMUpdate update = new CEMUpdate();
			using (LocalServer server = new LocalServer(ini))
			{
				update.Init("Ralbevel Media", "iCon", server.Url + "iconvert.ini", pid, installVersion);
				read = update.UpdateCheck();
			}
			return update;
		}

		[Fact]
		public void NewerVersionGivesItsUrl()
		{
			bool read;
			CEMUpdate update = Check(Ini, "istudio5_1", "5.1.0", out read);

			Assert.True(read);
			Assert.True(update.bNewVersionFound);
			Assert.False(update.bCurVersionFound || update.bOldVersionFound);
			// Expected with https although the ini gives http.
			Assert.Equal("https://example.com/setup_5_2_1.exe", update.sUpdateUrl);
		}

		/// <summary>
		/// Parts compare as numbers: 10 is above 2, so 5.10.0 is newer than 5.2.1 and the ini's
		/// version is the old one.
		/// </summary>
		[Theory]
		[InlineData("5.2.1", true, false)]
		[InlineData("5.10.0", false, true)]
		public void SameOrOlderVersionIsNoUpdate(string installVersion, bool current, bool old)
		{
			bool read;
			CEMUpdate update = Check(Ini, "istudio5_1", installVersion, out read);

			Assert.True(read);
			Assert.False(update.bNewVersionFound);
			Assert.Equal(current, update.bCurVersionFound);
			Assert.Equal(old, update.bOldVersionFound);
			Assert.Null(update.sUpdateUrl);
		}

		[Theory]
		[InlineData("istudio6", "5.1.0")]
		[InlineData("istudio5_1", null)]
		public void NoSectionOrNoInstallVersionSetsNoFlag(string pid, string installVersion)
		{
			bool read;
			CEMUpdate update = Check(Ini, pid, installVersion, out read);

			Assert.True(read);
			Assert.False(update.bNewVersionFound || update.bCurVersionFound || update.bOldVersionFound);
		}

		[Fact]
		public void UnreachableIniIsNotRead()
		{
			CEMUpdate update = new CEMUpdate();
			// Nobody listens on the fresh port, so the request fails.
			update.Init("Ralbevel Media", "iCon", "http://127.0.0.1:" + LocalServer.FreePort() + "/iconvert.ini", "istudio5_1", "5.1.0");

			Assert.False(update.UpdateCheck());
			Assert.False(update.bNewVersionFound);
		}
	}
}
