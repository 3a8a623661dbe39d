using System.Windows;

namespace iCon
{
	public partial class App : Application
	{
	}
}
