/*
 * Code-behind for a search animation user control; it only loads the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace SearchAnimationControl
{
	public partial class SearchAnimationUserControl : UserControl
	{
		public SearchAnimationUserControl()
		{
			// Required to initialise variables
			InitializeComponent();
		}
	}
}
