using System;
using System.Windows;

using Microsoft.Win32;

namespace iCon
{
	public partial class wndLic : Window
	{
		Window1 mainWindow;

		public wndLic()
		{
			InitializeComponent();

			mainWindow = Application.Current.MainWindow as Window1;

			// Written by Window1.btnCheckKey_Click when a full key is registered; without it the
			// fields stay empty.
			using (RegistryKey rgLic = Registry.CurrentUser.OpenSubKey(mainWindow.g_sAppRegKey + "\\Lic"))
			{
				if (rgLic != null)
				{
					txtLicKey.Text = rgLic.GetValue("LicKey", "").ToString();
					txtLicStart.Text = rgLic.GetValue("LicStart", "").ToString();
					txtLicEnd.Text = rgLic.GetValue("LicEnd", "").ToString();
				}
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
