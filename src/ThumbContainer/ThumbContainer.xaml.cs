/*
 * Code-behind for a thumbnail user control that loads its XAML and holds two link strings. These
 * are plain properties that raise no change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace ThumbContainer
{
	public partial class UserControl1 : UserControl
	{
		private string filelink;
		private string embeddedLink;
		public UserControl1()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		public string FileLink
		{
			set
			{
				filelink = value;
			}
			get
			{
				return filelink;
			}
		}

		public string EmbeddedLink
		{
			set
			{
				embeddedLink = value;
			}

			get
			{
				return embeddedLink;
			}
		}
	}
}
