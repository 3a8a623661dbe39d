using System;
using System.Windows;

namespace iCon
{
	public partial class wndMessage : Window
	{
		public wndMessage(string text)
		{
			InitializeComponent();

			txtMessage.Text = text;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// The window is also opened with Show, where setting DialogResult would throw.
			Close();
		}
	}
}
