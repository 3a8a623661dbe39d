using System;
using System.Windows;
using System.Xml;

namespace iCon
{
	public partial class App : Application
	{
		/// <summary>
		/// The text at xpath in iCon.xml, the program's texts beside the exe.
		/// </summary>
		public static string GetText(string xpath)
		{
			XmlDocument settings = new XmlDocument();
			settings.Load(AppDomain.CurrentDomain.BaseDirectory + "iCon.xml");
			return settings.DocumentElement.SelectSingleNode(xpath).Value;
		}
	}
}
