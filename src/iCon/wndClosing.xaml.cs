/*
 * Yes/no dialog showing the given text; setting DialogResult closes it, so ShowDialog returns true
 * for Yes and false for No.
 */
using System;
using System.Windows;

namespace iCon
{
	public partial class wndClosing : Window
	{
		public wndClosing(string text)
		{
			InitializeComponent();

			txtMessage.Text = text;
		}

		private void btnYes_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void btnNo_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
