/*
 * Checks that setting PhotoFileListItem.FileCaptureDate raises PropertyChanged naming
 * FileCaptureDate; only the last raised name is kept.
 */
using PhotoFileListData;
using Xunit;

namespace iCon.Tests
{
	public class PhotoFileListDataTests
	{
		[Fact]
		public void CaptureDateAnnouncesItsOwnName()
		{
			PhotoFileListItem item = new PhotoFileListItem();
			string changed = null;
			item.PropertyChanged += (sender, e) => changed = e.PropertyName;

			item.FileCaptureDate = "2008:05:01 10:00:00";

			Assert.Equal("FileCaptureDate", changed);
		}
	}
}
