/*
 * Fills the about box from the executing assembly: title and company from its attributes, version
 * from its name; OK only closes it.
 */
using System;
using System.Reflection;
using System.Windows;

namespace iCon
{
	public partial class wndAbout : Window
	{
		public wndAbout()
		{
			InitializeComponent();

			Assembly oAssembly = Assembly.GetExecutingAssembly();
			AssemblyTitleAttribute oAssemblyTitle = (AssemblyTitleAttribute)AssemblyTitleAttribute.GetCustomAttribute(oAssembly, typeof(AssemblyTitleAttribute));
			AssemblyCompanyAttribute oAssemblyCompany = (AssemblyCompanyAttribute)AssemblyCompanyAttribute.GetCustomAttribute(oAssembly, typeof(AssemblyCompanyAttribute));

			// Both attributes must be present, since GetCustomAttribute returns null without them.
			txtTitle.Text = oAssemblyTitle.Title;
			txtVersion.Text = "Version " + oAssembly.GetName().Version.ToString();
			txtCompany.Text = oAssemblyCompany.Company;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
