using System;
using System.Windows;
using System.Xml;

namespace iCon
{
	public partial class WindowLicNotifier : Window
	{
		public WindowLicNotifier(int days)
		{
			InitializeComponent();

			string sFullPath = AppDomain.CurrentDomain.BaseDirectory;
			sFullPath += "iCon.xml";
			XmlDocument settings = new XmlDocument();
			settings.Load(sFullPath);
			XmlElement root = settings.DocumentElement;

			XmlNode node_txt = root.SelectSingleNode("/iCon/Registration/@TXT_LIC_NOTIFIER");
			txtMessage.Text = string.Format(node_txt.Value, days);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
