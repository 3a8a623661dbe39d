/*
 * Settings panel: InitControl loads three checkboxes from DWORD values under the program's
 * Settings key in HKEY_CURRENT_USER, and CloseControl writes all three back as 1 or 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

namespace iCon
{
	public partial class ctrlSettings : UserControl
	{
		Window1 mainWindow;

		public ctrlSettings()
		{
			InitializeComponent();

			mainWindow = Application.Current.MainWindow as Window1;
		}

		public void InitControl()
		{
			string settingsKeyName = mainWindow.g_sAppRegKey + "\\Settings";
			// On the first start the key is missing and every box stays unchecked; a missing value
			// counts as unchecked too.
			using (RegistryKey rgSettings = Registry.CurrentUser.OpenSubKey(settingsKeyName))
			{
				if (rgSettings == null)
				{
					return;
				}

				// Only a stored 1 checks a box; any other number leaves it unchecked.
				checkBoxAutoUpdate.IsChecked = (int)rgSettings.GetValue("AutoUpdate", 0) == 1;
				checkBoxStartMaximized.IsChecked = (int)rgSettings.GetValue("StartMaximized", 0) == 1;
				checkBoxStartDownload.IsChecked = (int)rgSettings.GetValue("StartDownload", 0) == 1;
			}
		}

		public void CloseControl()
		{
			string settingsKeyName = mainWindow.g_sAppRegKey + "\\Settings";
			// CreateSubKey opens the key or creates it, so the first close writes it.
			using (RegistryKey rgSettings = Registry.CurrentUser.CreateSubKey(settingsKeyName))
			{
				// IsChecked is a nullable bool; comparing with true stores an indeterminate box as
				// 0.
				rgSettings.SetValue("AutoUpdate", checkBoxAutoUpdate.IsChecked == true ? 1 : 0);
				rgSettings.SetValue("StartMaximized", checkBoxStartMaximized.IsChecked == true ? 1 : 0);
				rgSettings.SetValue("StartDownload", checkBoxStartDownload.IsChecked == true ? 1 : 0);
			}
		}
	}
}
