/*
 * Code-behind for a user control: it loads its XAML and holds a PortalName string that is stored
 * and returned unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace GroupSeperator
{
	public partial class GSUserControl : UserControl
	{
		private string portalname;

		public GSUserControl()
		{
			// Required to initialize variables
			this.InitializeComponent();
		}

		public string PortalName
		{
			set
			{
				portalname = value;
			}
			get
			{
				return portalname;
			}
		}

	}
}
