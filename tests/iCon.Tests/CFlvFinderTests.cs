/*
 * Serves a page through LocalServer and checks what GetFLVVideoUrl finds: its result, sFLVVideoUrl
 * and sFLVVideoTitle.
 */
using VideoSites;
using Xunit;

namespace iCon.Tests
{
	public class CFlvFinderTests
	{
		private static CFlvFinder Find(string page, out bool found)
		{
			CFlvFinder finder = new CFlvFinder();
			finder.Init("Ralbevel Media", "iCon");
			using (LocalServer server = new LocalServer(page))
			{
				found = finder.GetFLVVideoUrl(server.Url + "watch?v=1");
			}
			return finder;
		}

		[Fact]
		public void PlainLinkAndTitleAreFound()
		{
			bool found;
			// The title's line break becomes one space while &amp; stays encoded; the .flv link is
			// taken from the flashvars, not the href.
			CFlvFinder finder = Find("<html><head><title>Cats &amp; Dogs:\r\nthe movie</title></head><body>"
				+ "<a href=\"page.html\">x</a><embed src=\"player.swf\" flashvars=\"file=http://cdn.example.com/v/clip_01.flv\"/></body></html>", out found);

			Assert.True(found);
			Assert.Equal("http://cdn.example.com/v/clip_01.flv", finder.sFLVVideoUrl);
			Assert.Equal("Cats &amp; Dogs: the movie", finder.sFLVVideoTitle);
		}

		[Fact]
		public void UrlEncodedLinkInFlashVariablesIsDecoded()
		{
			bool found;
			// The value is URL-decoded (%3A to :, %2F to /, %20 to a space) and cut at the next
			// &amp;.
			CFlvFinder finder = Find("<title>Clip</title><param name=\"flashvars\" value=\"id=7&amp;video_url=https%3A%2F%2Fcdn.example.com%2Fget%2Fclip%20two.flv&amp;autoplay=1\"/>", out found);

			Assert.True(found);
			Assert.Equal("https://cdn.example.com/get/clip two.flv", finder.sFLVVideoUrl);
			Assert.Equal("Clip", finder.sFLVVideoTitle);
		}

		[Fact]
		public void PageWithoutFlvLinkFindsNothing()
		{
			bool found;
			// Neither .flv.html nor .mp4 counts as an FLV link.
			Find("<title>No video</title><a href=\"http://cdn.example.com/v/clip.flv.html\">x</a><a href=\"http://cdn.example.com/v/clip.mp4\">y</a>", out found);

			Assert.False(found);
		}
	}
}
