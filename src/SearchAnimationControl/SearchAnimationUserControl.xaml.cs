using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Eventing;
using System.Windows.Threading;
using id3;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Excogitate.Windows.ColourPicker;

namespace SearchAnimationControl
{
	public partial class SearchAnimationUserControl : UserControl
	{
		/// <summary>
		/// The constructor only loads the XAML layout; no state or animation is started here.
		/// </summary>
		public SearchAnimationUserControl()
		{
			// Required to initialise variables
			InitializeComponent();
		}
	}
}
