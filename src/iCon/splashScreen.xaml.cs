/*
 * Splash window that loads its XAML and then sets its image from a pack URI that points to a
 * resource in the application assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace iCon
{
	public partial class splashScreen : Window
	{
		public splashScreen()
		{
            // Required to initialize variables
            InitializeComponent();

            imgSplash.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Splash/splash_v5_sad.png"));
      }
	}
}
