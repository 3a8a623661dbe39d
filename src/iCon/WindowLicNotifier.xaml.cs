/*
 * Shows the licence notice with the day count filled into its text from iCon.xml; OK closes it.
 */
using System;
using System.Windows;

namespace iCon
{
	public partial class WindowLicNotifier : Window
	{
		public WindowLicNotifier(int days)
		{
			InitializeComponent();

			txtMessage.Text = string.Format(App.GetText("/iCon/Registration/@TXT_LIC_NOTIFIER"), days);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
