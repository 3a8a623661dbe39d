/*
 * Runs the main window of a media program: it builds the window chrome, works out the licensing
 * state, switches between the hosted panels, forwards player commands and runs update checks. The
 * constructor reads the assembly title and registry values, starts a background portal check and
 * then blocks on a splash screen. Window_Loaded initializes the child controls, creates the RegSys
 * object that the registration handlers read, and may start the update worker. MakeVisible is the
 * shared path for switching panels, and the player handlers send each command to whichever of the
 * audio or video panel is visible. The update worker stores its findings in member fields, and its
 * completion handler reads them on the UI thread to show the update dialog and possibly start the
 * installer and close.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.Xml;
using EMUpdateClass;
using HDX4VideoSites;
using System.Threading;


namespace iCon
{
    /// <summary>
    /// Interaktionslogik für Window1.xaml
    /// </summary>

    public partial class Window1 : Window
    {
        /// <summary>
        /// Set once in the constructor. g_sAppRegKey is the HKCU subkey path from which TrialURL,
        /// BuyURL and InstallVersion are read, and under which btnCheckKey_Click writes its Lic
        /// subkey.
        /// </summary>
        public string g_sAppTitle, g_sAppCompany, g_sAppRegKey;
        /// <summary>
        /// These initializers are replaced in the constructor (demo 0, trial 30) before
        /// Window_Loaded passes the values to RegSys, so 7 and 14 never reach it.
        /// </summary>
        int g_iMaxDemoDays = 7;
        int g_iMaxTrialDays = 14;
        /// <summary>
        /// Created in Window_Loaded and null before then. refreshRegistrationDialog and
        /// btnCheckKey_Click dereference it, so they depend on the window having loaded.
        /// </summary>
        private RegSys oRegSys;

        /// <summary>
        /// The portal worker is started once from the constructor. bgUpdater is replaced by a new
        /// worker for each check, both the automatic one and each one started from the menu.
        /// </summary>
        private BackgroundWorker bgPortalChecker;
        private BackgroundWorker bgUpdater;

        public enum UpdateState { NoVersionFound, NoNewVersionFound, NewVersionFound };
        /// <summary>
        /// The update fields are written by bgUpdater_DoWork on the worker thread and read by
        /// bgUpdater_RunWorkerCompleted. m_iRemainingUpdateDays comes from RegSys in Window_Loaded.
        /// m_bManualUpdate is set by the Update menu and cleared after the manual dialog.
        /// </summary>
        private UpdateState m_eUpdateState;
        private int m_iRemainingUpdateDays;
        private bool m_bManualUpdate;
        private bool m_bUpdateAvailable;
        private string m_sUpdateUrl;

        /// <summary>
        /// Used only from bgPortalChecker_DoWork, so its work runs off the UI thread.
        /// </summary>
        public HDX4VideoSitesWatcher.CVideoSitesWatcher PortalChecker = new HDX4VideoSitesWatcher.CVideoSitesWatcher();

        public Window1()
        {
            // This must come first, because the named controls used below (txtAppTitle,
            // imgMainLogo, the buttons) are created by InitializeComponent.
            InitializeComponent();

            // store app title
            AssemblyTitleAttribute oAssemblyTitle = (AssemblyTitleAttribute)AssemblyTitleAttribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            // The title feeds the window caption, the header text, the registry path, the portal
            // check and the update check.
            g_sAppTitle = oAssemblyTitle.Title;
            g_sAppCompany = "Ralbevel Media";
            // Example: a title of "Studio" gives the HKCU path Software\<company folder>\Studio.
            g_sAppRegKey = "Software\\Ralbevel Media\\" + g_sAppTitle;

            //Initialize info content
            this.Title = g_sAppTitle;
            this.txtAppTitle.Text = g_sAppTitle;

            //Update configuration
            sUpdatePID = "istudio5_1";

            // initialize images
            imgMainLogo.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/logo_top_sad.png"));

            //RegSys control parameters
            g_iMaxDemoDays = 0;
            // These values override the field initializers, and they are what RegSys receives in
            // Window_Loaded.
            g_iMaxTrialDays = 30;

            //Set Trial url and Buy url
            RegistryKey o_RegSys = Registry.CurrentUser.OpenSubKey(g_sAppRegKey);

            // OpenSubKey returns null when the key is absent, and GetValue(...).ToString() throws
            // when either the key or the value is missing. Any such failure lands in the catch, so
            // the trial button stays visible only when a TrialURL value exists. The buy button
            // below follows the same rule.
            try
            {
                string TrialURL = o_RegSys.GetValue("TrialURL").ToString();
            }
            catch
            {
                this.btnTrialKey.Visibility = Visibility.Hidden;
            }

            try
            {
                string BuyURL = o_RegSys.GetValue("BuyURL").ToString();
            }
            catch
            {
                this.btnBuyNow.Visibility = Visibility.Hidden;
            }
            // The null check is needed because the key may not exist at all.
            if (o_RegSys != null)
            {
                o_RegSys.Close();
            }

            //Get app install version
            try
            {
                // The same pattern applies here: a missing key or missing value leaves
                // sAPPINSTALL_VERSION null, and that null is passed to the update Init.
                using (RegistryKey rgAppKey = Registry.CurrentUser.OpenSubKey(g_sAppRegKey))
                {
                    sAPPINSTALL_VERSION = rgAppKey.GetValue("InstallVersion").ToString();
                }
            }
            catch
            {
                sAPPINSTALL_VERSION = null;
            }

            // The worker starts before ShowSplash, so the portal check runs in parallel while the
            // splash blocks the UI thread.
            bgPortalChecker = new BackgroundWorker();
            bgPortalChecker.DoWork += new DoWorkEventHandler(bgPortalChecker_DoWork);
            bgPortalChecker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgPortalChecker_RunWorkerCompleted);
            bgPortalChecker.RunWorkerAsync();

            ShowSplash();
        }

        /// <summary>
        /// The update source and the product id (set in the constructor) are passed to
        /// CEMUpdate.Init in bgUpdater_DoWork.
        /// </summary>
        private string sUpdateINI = "https://www.ralbevel.com/software/iconvert.ini";
        private string sUpdatePID;
        public string sAPPINSTALL_VERSION;

        public string sCurLicenseKey;

        /// <summary>
        /// Busy flags. btnClose_Click asks for confirmation before closing if any of the four is
        /// true.
        /// </summary>
        public bool g_bDownloadVideo = false;
        public bool g_bConvertVideo = false;
        public bool g_bConvertAudio = false;
        public bool g_bConvertPhoto = false;

        /// <summary>
        /// Shows the license dialog modally. Its result changes nothing in this window.
        /// </summary>
        private void Menu_License_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            wndLic wndRegDialog = new wndLic();

            // Open the modal dialog box.
            bool? bRet = wndRegDialog.ShowDialog();
            if (bRet == null || bRet == false)
            {
                return;
            }
        }

        //Splash
        private void ShowSplash()
        {
            // The splash is created, shown and closed synchronously inside the constructor, so
            // building the main window takes at least two seconds.
            splashScreen w = new splashScreen();
            w.Show();
            // Lets the splash render first: the sleep blocks this thread, which draws it.
            w.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            Thread.Sleep(2000);
            w.Close();
        }

        //Background worker functions
        private void bgPortalChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. BackgroundWorker catches exceptions thrown here and
            // passes them to the completion event instead of raising them on the UI thread.
            PortalChecker.CheckVideoPortals("Ralbevel Media", g_sAppTitle);
        }

        private void bgPortalChecker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Nothing to do
        }

        /// <summary>
        /// Imports the Windows multimedia command-string function, which btnOpenDrive_Click uses to
        /// send a text command.
        /// </summary>
        [DllImport("winmm.dll")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr oCallback);

        //GUI EventHandling
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The child controls are initialized before licensing is evaluated and before the
            // settings checkboxes are read further down.
            InitializeControls();

            // RegState is read once here, and that single value drives the overlay, the register
            // menu and the license menu below.
            oRegSys = new RegSys(g_iMaxDemoDays, g_iMaxTrialDays);

            RegSys.RegStates regState = oRegSys.RegState;
            // With no key, the registration overlay and the Register menu are hidden and the
            // License menu is enabled. Every other state fills the overlay through
            // refreshRegistrationDialog and disables the License menu.
            if (regState == RegSys.RegStates.NULLKEY)
            {
                Register_Border.Visibility = System.Windows.Visibility.Hidden;
                mainMenu_Register.Visibility = Visibility.Collapsed;
            }
            else
            {
                refreshRegistrationDialog(regState);
            }

            //Get current license end
            m_iRemainingUpdateDays = oRegSys.GetRemainingUpdateDays();

            //license menu entry
            if (regState == RegSys.RegStates.NULLKEY)
            {
                mainMenu_License.IsEnabled = true;
            }
            else
            {
                mainMenu_License.IsEnabled = false;
            }

            //License notifier shows, when license period ends within 30 days
            if (m_iRemainingUpdateDays <= 30 && m_iRemainingUpdateDays >= 0)
            {
                // The notifier appears only for 0 to 30 remaining days inclusive. Example: 30
                // shows it and runs the checks below; 0 shows it but skips the site check and the
                // automatic update; 31 or a negative value shows no notifier, and the checks still
                // run because the value is not 0.
                WindowLicNotifier oNotifierWindow = new WindowLicNotifier(m_iRemainingUpdateDays);
                //Show window modally
                try
                {
                    // Any exception from the notifier dialog is swallowed so that loading
                    // continues.
                    oNotifierWindow.ShowDialog();
                }
                catch { }
            }

            //Video sites check
            if (m_iRemainingUpdateDays != 0)
            {
                // Skipped only when the remaining update days are exactly 0.
                CVideoSitesFinder oSitesFinder = new CVideoSitesFinder();
                oSitesFinder.CheckVideoSitesDLL(g_sAppCompany, g_sAppTitle);
            }
            
            // The automatic update needs both the settings checkbox and a nonzero day count. A
            // fresh worker is wired here; m_bManualUpdate is still false, so the completion
            // handler takes the automatic branch.
            if (this.ucSettings.checkBoxAutoUpdate.IsChecked == true && m_iRemainingUpdateDays != 0)
            {
                bgUpdater = new BackgroundWorker();
                bgUpdater.DoWork += new DoWorkEventHandler(bgUpdater_DoWork);
                bgUpdater.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgUpdater_RunWorkerCompleted);
                bgUpdater.RunWorkerAsync();
            }

            //Maximized startup
            if (this.ucSettings.checkBoxStartMaximized.IsChecked == true)
            {
                WindowState = WindowState.Maximized;
            }

            //Set max fiund image
            if (WindowState == WindowState.Maximized)
            {
                // The button image shows the state the button switches to next: "norm" while
                // maximized, "max" otherwise. btnMax_Click and Border_Top_MouseLeftButtonDown keep
                // the same pairing.
                btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/norm.png"));
            }
            else
            {
                btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/max.png"));
            }

            //Show Convert-Audio
            btnShowConvertAudio_Click(null, null);
        }

        /// <summary>
        /// Double clicks return before DragMove, so they never start a drag. Toggling maximize on
        /// double click is handled in Border_Top_MouseLeftButtonDown.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Begin dragging the window
            if (e.ClickCount == 2)
            {
                // Ignore double clicks!
                return;
            }
            this.DragMove();
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Change window state
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                this.btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/max.png"));
            }
            else
            {
                WindowState = WindowState.Maximized;
                this.btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/norm.png"));
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            // Change window state
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // If any conversion or download flag is set, the user must confirm. Otherwise the
            // window closes immediately.
            if (this.g_bDownloadVideo == true || this.g_bConvertVideo == true || this.g_bConvertAudio == true || this.g_bConvertPhoto == true)
            {
                // Construct path to message info:
                string exeDir = System.AppDomain.CurrentDomain.BaseDirectory;
                string applicationPath = exeDir + "iCon.xml";
                //Load application info xml file
                XmlDocument InfoDocument = new XmlDocument { XmlResolver = null }; InfoDocument.Load(applicationPath);
                XmlElement root = InfoDocument.DocumentElement;
                // Absolute XPath to an attribute in the XML file next to the executable. If the
                // attribute is missing, eMessage is null.
                XmlNode eMessage = root.SelectSingleNode("/iCon/Messages/@MSG_CLOSE_APP");

                // Create a new instance of the Closing window class...
                wndClosing oCloseWindow = new wndClosing(eMessage.Value);

                // Open the modal dialog box.
                bool? bRet = oCloseWindow.ShowDialog();
                // Only an explicit true closes the window. Cancelling (false) or dismissing
                // without a result (null) keeps it open.
                if (bRet == true)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Every close path (close button, menu, successful installer start) passes through here,
        /// so each child control gets its CloseControl call.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Perform any tidy-up before window closes
            // e.Cancel to prevent closing
            CloseControls();
        }

        //Controls
        public void InitializeControls()
        {
            // These are the same six controls, in the same order, as CloseControls. ucPortalView
            // is not initialized here.
            ucConvertAudio.InitControl();
            ucConvertVideo.InitControl();
            ucConvertPhoto.InitControl();
            ucMediaSearch.InitControl();
            ucDownload.InitControl();
            ucSettings.InitControl();
        }

        public void CloseControls()
        {
            ucConvertAudio.CloseControl();
            ucConvertVideo.CloseControl();
            ucConvertPhoto.CloseControl();
            ucMediaSearch.CloseControl();
            ucDownload.CloseControl();
            ucSettings.CloseControl();
        }

        public void MakeVisible(System.Windows.Controls.UserControl uControl)
        {
            // Stop must run before the panels are hidden. btnPlayer_Stop_Click picks its target by
            // which panel is visible; once both are hidden it returns early, leaving the player
            // grid and the stop button in their playing state.
            btnPlayer_Stop_Click(null, null);

            //Main Control Windows
            this.ucConvertAudio.Visibility = Visibility.Hidden;
            this.rectConvertAudioHigh.Visibility = Visibility.Hidden;
            this.btnShowConvertAudio.Foreground = System.Windows.Media.Brushes.Black;
            this.ucConvertVideo.Visibility = Visibility.Hidden;
            this.rectConvertVideoHigh.Visibility = Visibility.Hidden;
            this.btnShowConvertVideo.Foreground = System.Windows.Media.Brushes.Black;
            this.ucConvertPhoto.Visibility = Visibility.Hidden;
            this.rectConvertPhotoHigh.Visibility = Visibility.Hidden;
            this.btnShowConvertPhoto.Foreground = System.Windows.Media.Brushes.Black;
            this.ucMediaSearch.Visibility = Visibility.Hidden;
            this.rectSearchHigh.Visibility = Visibility.Hidden;
            this.btnShowSearch.Foreground = System.Windows.Media.Brushes.Black;
            this.ucDownload.Visibility = Visibility.Hidden;
            this.rectDownloadHigh.Visibility = Visibility.Hidden;
            this.btnShowDownload.Foreground = System.Windows.Media.Brushes.Black;
            // The portal view has no highlight rectangle or tab button to reset.
            this.ucPortalView.Visibility = Visibility.Hidden;
            this.ucSettings.Visibility = Visibility.Hidden;
            this.rectSettingsHigh.Visibility = Visibility.Hidden;
            this.btnShowSettings.Foreground = System.Windows.Media.Brushes.Black;

            //Portal View URL
            this.ucPortalView.SetURL(null);
            // After this, the caller sets its own highlight. Portal buttons set their URL after
            // this call, because the SetURL(null) above has just cleared it.
            uControl.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Every tab handler follows this pattern: MakeVisible resets all tabs, then this tab's
        /// rectangle and white text are turned on.
        /// </summary>
        private void btnShowConvertAudio_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucConvertAudio);
            this.rectConvertAudioHigh.Visibility = Visibility.Visible;
            this.btnShowConvertAudio.Foreground = System.Windows.Media.Brushes.White;
        }

        private void btnShowConvertVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucConvertVideo);
            this.rectConvertVideoHigh.Visibility = Visibility.Visible;
            this.btnShowConvertVideo.Foreground = System.Windows.Media.Brushes.White;
        }

        private void btnShowConvertPhoto_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucConvertPhoto);
            this.rectConvertPhotoHigh.Visibility = Visibility.Visible;
            this.btnShowConvertPhoto.Foreground = System.Windows.Media.Brushes.White;
        }

        private void btnShowSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucMediaSearch);
            this.rectSearchHigh.Visibility = Visibility.Visible;
            this.btnShowSearch.Foreground = System.Windows.Media.Brushes.White;

        }

        private void btnShowDownload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucDownload);
            this.rectDownloadHigh.Visibility = Visibility.Visible;
            this.btnShowDownload.Foreground = System.Windows.Media.Brushes.White;

        }

        /// <summary>
        /// All portal buttons share the single ucPortalView. They differ only in the address passed
        /// to SetURL.
        /// </summary>
        private void btnPortal_BlipTV_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://blip.tv/");
        }

        private void btnPortal_ClipFish_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.clipfish.de/");
        }

        private void btnPortal_Dailymotion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.dailymotion.com/");
        }

        private void btnPortal_GoogleVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://video.google.com/");
        }

        private void btnPortal_IFILM_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.ifilm.com/");
        }

        private void btnPortal_Metacafe_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.metacafe.com/");
        }

        private void btnPortal_MySpace_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://vids.myspace.com/");
        }

        private void btnPortal_MyVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.myvideo.de");
        }

        private void btnPortal_Sevenload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.sevenload.com/");
        }

        private void btnPortal_Yahoo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://video.yahoo.com/");
        }

        private void btnPortal_YouTube_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucPortalView);
            this.ucPortalView.SetURL("http://www.youtube.com");
        }

        private void btnShowSettings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeVisible(ucSettings);
            this.rectSettingsHigh.Visibility = Visibility.Visible;
            this.btnShowSettings.Foreground = System.Windows.Media.Brushes.White;
        }

        /// <summary>
        /// Reloads the XML text file on each call and fills the registration overlay from oRegSys.
        /// States without a case here, such as NULLKEY, leave the message texts and visibilities
        /// unchanged; only the progress bar is updated.
        /// </summary>
        private void refreshRegistrationDialog(RegSys.RegStates regState)
        {
            //Load iCon.xml application info file
            string exeDir = System.AppDomain.CurrentDomain.BaseDirectory;
            string applicationPath = exeDir + "iCon.xml";
            XmlDocument InfoDocument = new XmlDocument { XmlResolver = null }; InfoDocument.Load(applicationPath);
            XmlElement root = InfoDocument.DocumentElement;

            //Progress bar values
            this.progDemoDays.Minimum = 0;
            this.progDemoDays.Maximum = oRegSys.OverallDemoDays;
            // The bar spans 0 to OverallDemoDays. Example: 30 overall and 12 remaining draws the
            // bar at 12/30.
            this.progDemoDays.Value = oRegSys.RemainingDemoDays;
            this.txt_iRemainingDays.Text = oRegSys.RemainingDemoDays.ToString();

            //Message visibility
            switch (regState)
            {
                case RegSys.RegStates.FREEDEMO:
                    this.txt_DemoMode.Visibility = Visibility.Visible;
                    this.txt_DemoExpired.Visibility = Visibility.Hidden;
                    this.txt_TrialMode.Visibility = Visibility.Hidden;
                    this.txt_TrialExpired.Visibility = Visibility.Hidden;

                    XmlNode eMessage_DEMOMODE = root.SelectSingleNode("/iCon/Registration/@TXT_INFO_DEMOMODE");
                    // The attribute is a format string: {0} receives the remaining demo days and
                    // {1} receives MaxTrialDays.
                    this.txt_DemoMode.Text = string.Format(eMessage_DEMOMODE.Value, oRegSys.RemainingDemoDays, oRegSys.MaxTrialDays);

                    break;
                case RegSys.RegStates.REGISTEREDDEMO:
                    this.txt_DemoMode.Visibility = Visibility.Hidden;
                    this.txt_DemoExpired.Visibility = Visibility.Hidden;
                    this.txt_TrialMode.Visibility = Visibility.Visible;
                    this.txt_TrialExpired.Visibility = Visibility.Hidden;
                    // In the registered states the trial-key button is collapsed, removing it from
                    // the layout rather than just hiding it.
                    this.btnTrialKey.Visibility = Visibility.Collapsed;

                    XmlNode eMessage_TRIALMODE = root.SelectSingleNode("/iCon/Registration/@TXT_INFO_TRIALMODE");
                    this.txt_TrialMode.Text = string.Format(eMessage_TRIALMODE.Value, oRegSys.RemainingDemoDays);

                    break;
                case RegSys.RegStates.FREEDEMO_EXPIRED:
                    this.txt_DemoMode.Visibility = Visibility.Hidden;
                    this.txt_DemoExpired.Visibility = Visibility.Visible;
                    this.txt_TrialMode.Visibility = Visibility.Hidden;
                    this.txt_TrialExpired.Visibility = Visibility.Hidden;

                    XmlNode eMessage_DEMOEXPIRED = root.SelectSingleNode("/iCon/Registration/@TXT_INFO_DEMOEXPIRED");
                    // Only this format call is guarded. A missing attribute or a malformed pattern
                    // keeps the previous text instead of throwing.
                    try
                    {
                        this.txt_DemoExpired.Text = string.Format(eMessage_DEMOEXPIRED.Value, oRegSys.MaxTrialDays);
                    }
                    catch { }
                    // Both expired states disable Continue, so the overlay cannot be dismissed
                    // through that button.
                    this.btnContinueDemo.IsEnabled = false;

                    break;
                case RegSys.RegStates.REGISTEREDDEMO_EXPIRED:
                    this.txt_DemoMode.Visibility = Visibility.Hidden;
                    this.txt_DemoExpired.Visibility = Visibility.Hidden;
                    this.txt_TrialMode.Visibility = Visibility.Hidden;
                    this.txt_TrialExpired.Visibility = Visibility.Visible;
                    this.btnTrialKey.Visibility = Visibility.Collapsed;

                    XmlNode eMessage_TRIALEXPIRED = root.SelectSingleNode("/iCon/Registration/@TXT_INFO_TRIALEXPIRED");
                    this.txt_TrialExpired.Text = string.Format(eMessage_TRIALEXPIRED.Value, oRegSys.OverallDemoDays);
                    this.btnContinueDemo.IsEnabled = false;

                    break;
            }
        }

        /// <summary>
        /// Reloads the XML messages, registers the typed key with RegSys, shows the message for the
        /// resulting key type, and refreshes the overlay whatever the outcome.
        /// </summary>
        public void btnCheckKey_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string sKey = this.TextBox_Key.Text;

            //Load iCon.xml application info file
            string exeDir = System.AppDomain.CurrentDomain.BaseDirectory;
            string applicationPath = exeDir + "iCon.xml";
            XmlDocument InfoDocument = new XmlDocument { XmlResolver = null }; InfoDocument.Load(applicationPath);
            XmlElement root = InfoDocument.DocumentElement;

            XmlNode eMessage = null;
            wndMessage oWindow = null;

            switch (oRegSys.registerKey(sKey))
            {
                case RegSys.KeyType.DEMOKEY:
                    eMessage = root.SelectSingleNode("/iCon/Registration/@MSG_DEMOKEY");
                    oWindow = new wndMessage(eMessage.Value);
                    oWindow.ShowDialog();
                    // A demo key hides the overlay but keeps the Register menu entry. A full key
                    // also collapses that entry.
                    this.Register_Border.Visibility = Visibility.Hidden;
                    break;
                case RegSys.KeyType.FULLKEY:

                    eMessage = root.SelectSingleNode("/iCon/Registration/@MSG_FULLKEY");
                    oWindow = new wndMessage(eMessage.Value);
                    oWindow.ShowDialog();
                    this.Register_Border.Visibility = Visibility.Hidden;
                    mainMenu_Register.Visibility = Visibility.Collapsed;

                    //write key into licfile
                    if (sKey != null)
                    {
                        // Writes LicStart as today's date and LicEnd as 365 days later, both in
                        // the current culture's short date format, plus the key. Because the span
                        // is a fixed 365 days, a period that contains February 29 ends one
                        // calendar day earlier than the same date a year on.
                        DateTime LicStart = DateTime.Now;
                        // Inside this block, oRegSys is a local registry key that hides the RegSys
                        // field. CreateSubKey opens the Lic subkey if it exists and creates it
                        // otherwise.
                        RegistryKey oRegSys = Registry.CurrentUser.CreateSubKey(g_sAppRegKey + "\\Lic");
                        oRegSys.SetValue("LicStart", LicStart.ToShortDateString());

                        TimeSpan tsValidity = new TimeSpan(365, 0, 0, 0);
                        LicStart = LicStart + tsValidity;

                        oRegSys.SetValue("LicEnd", LicStart.ToShortDateString());

                        oRegSys.SetValue("LicKey", sKey);
                    }

                    break;
                case RegSys.KeyType.INVALID:
                    eMessage = root.SelectSingleNode("/iCon/Registration/@MSG_INVALIDKEY");
                    oWindow = new wndMessage(eMessage.Value);
                    oWindow.ShowDialog();
                    break;
            }

            // This line refers to the RegSys field again. The refresh runs for demo, full and
            // invalid keys alike.
            this.refreshRegistrationDialog(oRegSys.RegState);
        }

        /// <summary>
        /// The URL is read from the registry at click time. If the key or value is missing,
        /// sTrialUrl stays null and GoToWebPage swallows the failed start. btnBuyNow_Click works
        /// the same way with BuyURL.
        /// </summary>
        private void btnTrialKey_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string sTrialUrl = null;
            using (RegistryKey oRegSys = Registry.CurrentUser.OpenSubKey(g_sAppRegKey))
            {
                try
                {
                    sTrialUrl = oRegSys.GetValue("TrialURL").ToString();
                }
                catch { }
            }

            //Start browser with trial access url
            GoToWebPage(sTrialUrl);
        }

        private void btnBuyNow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string sBuyUrl = null;
            using (RegistryKey oRegSys = Registry.CurrentUser.OpenSubKey(g_sAppRegKey))
            {
                try
                {
                    sBuyUrl = oRegSys.GetValue("BuyURL").ToString();
                }
                catch { }
            }

            //Start browser with buy url
            GoToWebPage(sBuyUrl);
        }

        private void btnContinueDemo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Register_Border.Visibility = Visibility.Hidden;
        }

        private void btnCopyClipboard_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Only clipboard text exactly 34 characters long is copied into the key box. Text of
            // any other length leaves the box unchanged.
            if (System.Windows.Clipboard.GetDataObject().GetDataPresent(DataFormats.Text) == true)
            {
                //Read Data
                string sKey = System.Windows.Clipboard.GetDataObject().GetData(DataFormats.Text).ToString();

                //check length
                if (sKey.Length != 34)
                {
                    return;
                }

                //set key
                this.TextBox_Key.Text = sKey;
            }
        }

        //Player Control Handling
        private void btnPlayer_Play_Click(object sender, RoutedEventArgs e)
        {
            // The command goes to the visible panel, and the audio panel wins if both are visible.
            // If neither is visible, nothing happens.
            bool bPlayerPlay = false;

            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                bPlayerPlay = this.ucConvertAudio.PlayerPlay();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                bPlayerPlay = this.ucConvertVideo.PlayerPlay();
            }
            else
            {
                return;
            }

            // The buttons swap only when PlayerPlay reports success. A failed start leaves the
            // play button and logo in place.
            if (bPlayerPlay == false)
            {
                return;
            }

            //Stop Visible
            btnPlayer_Play.Visibility = Visibility.Hidden;
            btnPlayer_Stop.Visibility = Visibility.Visible;

            // While playing, the player grid replaces the logo grid. btnPlayer_Stop_Click reverses
            // this.
            mainGridLogo.Visibility = Visibility.Hidden;
            mainGridPlayer.Visibility = Visibility.Visible;
        }

        private void btnPlayer_Stop_Click(object sender, RoutedEventArgs e)
        {
            // If neither player panel is visible, this returns before touching the buttons or
            // grids; MakeVisible's call order depends on this.
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerStop();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerStop();
            }
            else
            {
                return;
            }

            //Play Visible
            btnPlayer_Play.Visibility = Visibility.Visible;
            btnPlayer_Stop.Visibility = Visibility.Hidden;

            mainGridLogo.Visibility = Visibility.Visible;
            mainGridPlayer.Visibility = Visibility.Hidden;
        }

        private void btnPlayer_Back_Click(object sender, RoutedEventArgs e)
        {
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerBack();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerBack();
            }
            else
            {
                return;
            }
        }

        private void btnPlayer_Next_Click(object sender, RoutedEventArgs e)
        {
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerNext();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerNext();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Empty handler. Volume is applied only when the button is released.
        /// </summary>
        private void slider_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {


        }

        /// <summary>
        /// The new slider value is applied to whichever player panel is visible once the drag ends.
        /// </summary>
        private void slider_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerSetVolume();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerSetVolume();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// This handler pairs with the button-up handler below: pressing calls PlayerPositionInit,
        /// and releasing calls PlayerPositionSet on the same visible panel.
        /// </summary>
        private void playerPosSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerPositionInit();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerPositionInit();
            }
            else
            {
                return;
            }
        }

        private void playerPosSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.ucConvertAudio.Visibility == Visibility.Visible)
            {
                this.ucConvertAudio.PlayerPositionSet();
            }
            else if (this.ucConvertVideo.Visibility == Visibility.Visible)
            {
                this.ucConvertVideo.PlayerPositionSet();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Sends an MCI command string that opens the door of the default cdaudio device. No return
        /// buffer is given, and the result is ignored.
        /// </summary>
        private void btnOpenDrive_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Open CD Drive
            mciSendString("set cdaudio door open", null, 0, IntPtr.Zero);
        }

        //Background Worker Functions
        private void bgUpdater_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread. The install version may be null if the constructor's
            // registry read failed.
            CEMUpdate oUpdate = new CEMUpdate();
            oUpdate.Init(g_sAppCompany, g_sAppTitle, sUpdateINI, sUpdatePID, sAPPINSTALL_VERSION);

            // Maps the check to a state. A failed check gives NoVersionFound. A newer version
            // gives NewVersionFound and records the URL and the available flag. Only an old or
            // current version gives NoNewVersionFound. No version at all gives NoVersionFound.
            if (oUpdate.UpdateCheck())
            {
                if (oUpdate.bNewVersionFound)
                {
                    m_bUpdateAvailable = true;
                    m_eUpdateState = UpdateState.NewVersionFound;
                    m_sUpdateUrl = oUpdate.sUpdateUrl;
                    return;
                }

                // bNewVersionFound is already false here because of the return above.
                if ((oUpdate.bOldVersionFound == true || oUpdate.bCurVersionFound == true) && oUpdate.bNewVersionFound == false)
                {
                    m_eUpdateState = UpdateState.NoNewVersionFound;
                }

                if (oUpdate.bOldVersionFound == false && oUpdate.bCurVersionFound == false && oUpdate.bNewVersionFound == false)
                {
                    m_eUpdateState = UpdateState.NoVersionFound;
                }
            }
            else
            {
                m_eUpdateState = UpdateState.NoVersionFound;
            }
        }

        /// <summary>
        /// Runs on the UI thread because the worker was created there. A manual check always shows
        /// the dialog with the state. An automatic check shows the shorter dialog only when an
        /// update was found.
        /// </summary>
        private void bgUpdater_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (m_bManualUpdate == true)
            {
                // Create a new instance of the Update window class...
                wndUpdate modalWindow = new wndUpdate(m_sUpdateUrl, m_iRemainingUpdateDays, m_eUpdateState);

                // Open the modal dialog box.
                if (modalWindow.ShowDialog() == true)
                {
                    string sUpdateFilePath = modalWindow.m_sTempUpdatePath;
                    try
                    {
                        runUpdateAndClose(sUpdateFilePath);
                    }
                    catch { }
                }

                // Reset so that a later automatic completion goes back to the silent branch.
                m_bManualUpdate = false;
            }
            else
            {
                if (m_bUpdateAvailable == true)
                {
                    // Create a new instance of the Update window class...
                    wndUpdate modalWindow = new wndUpdate(m_sUpdateUrl, m_iRemainingUpdateDays);

                    // Open the modal dialog box.
                    if (modalWindow.ShowDialog() == true)
                    {
                        string sUpdateFilePath = modalWindow.m_sTempUpdatePath;
                        runUpdateAndClose(sUpdateFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the downloaded installer. The window closes only when the start succeeds;
        /// otherwise a message is shown and the program stays open.
        /// </summary>
        private void runUpdateAndClose(string sUpdateFilePath)
        {
            // Construct path to package download. Assuming downloaded package is setup exe.
            Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = sUpdateFilePath;

            try
            {
                p.Start();
            }
            catch
            {
                // The setup did not start: iCon stays open and says so.
                wndMessage oWindow = new wndMessage(App.GetText("/iCon/Update/@TXT_UPDATE_FAILED"));
                oWindow.ShowDialog();
                return;
            }

            // Closing passes through Window_Closing, so the child controls are closed before the
            // installer takes over.
            this.Close();
        }

        //Event from other controls
        private void txtSearchString_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter copies the header search text into the search panel, switches to that tab and
            // starts the search.
            if (e.Key == Key.Return)
            {
                this.ucMediaSearch.txtSearchString.Text = this.txtSearchString.Text;

                MakeVisible(ucMediaSearch);
                this.rectSearchHigh.Visibility = Visibility.Visible;
                this.btnShowSearch.Foreground = System.Windows.Media.Brushes.White;

                // The search handler is called directly with null arguments, just like a button
                // click.
                ucMediaSearch.btnStartSearch_Click(null, null);
            }
        }

        //Main menu

        private void mainMenu_Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void mainMenu_ConvertAudio_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowConvertAudio_Click(null, null);
        }

        private void mainMenu_ConvertVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowConvertVideo_Click(null, null);        
        }

        private void mainMenu_ConvertPhoto_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowConvertPhoto_Click(null, null);
        }

        private void mainMenu_Search_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowSearch_Click(null, null);
        }

        private void mainMenu_Download_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowDownload_Click(null, null);
        }

        private void mainMenu_Play_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Play menu does nothing while the play button is hidden, that is, while playing.
            if (btnPlayer_Play.Visibility == Visibility.Hidden)
            {
                //not enabled
                return;
            }

            btnPlayer_Play_Click(null, null);
        }

        private void mainMenu_Next_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnPlayer_Next_Click(null, null);
        }

        private void mainMenu_Back_Click(object sender, System.Windows.RoutedEventArgs e)
        {
               btnPlayer_Back_Click(null, null);
        }

        private void mainMenu_OpenDrive_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnOpenDrive_Click(null, null);
        }

        private void mainMenu_Settings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnShowSettings_Click(null, null);
        }

        /// <summary>
        /// Opens the first .chm file that GetFiles returns from the executable's folder. If there
        /// is none, the index access throws and the method returns. A failed start is ignored.
        /// </summary>
        private void mainMenu_Help_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Construct path to help
            string exeDir = System.AppDomain.CurrentDomain.BaseDirectory;
            Process p = new System.Diagnostics.Process();
            DirectoryInfo oDirInfo = new DirectoryInfo(exeDir);
            FileInfo[] HelpFiles = oDirInfo.GetFiles("*.chm");

            string HelpFileName = null;
            try
            {
                HelpFileName = HelpFiles[0].Name;
            }
            catch
            {
                return;
            }

            p.StartInfo.FileName = exeDir + HelpFileName;
            try
            {
                p.Start();
            }
            catch
            { }
        }

        /// <summary>
        /// When the overlay is opened from the menu, the Cancel button is hidden.
        /// </summary>
        private void mainMenu_Register_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.btnCancelRegistration.Visibility = Visibility.Hidden;
            this.Register_Border.Visibility = Visibility.Visible;
        }

        private void mainMenu_About_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            wndAbout oAbout = new wndAbout();
            oAbout.ShowDialog();
        }

        //Update
        private void mainMenu_Update_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The flag makes the completion handler show the update dialog even when no new
            // version was found.
            m_bManualUpdate = true;

            bgUpdater = new BackgroundWorker();
            bgUpdater.DoWork += new DoWorkEventHandler(bgUpdater_DoWork);
            bgUpdater.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgUpdater_RunWorkerCompleted);
            bgUpdater.RunWorkerAsync();
        }

        //Member functions
        private void GoToWebPage(string WebUrl)
        {
            // Hands the address to Process.Start. A null address or a failed start is silently
            // ignored.
            Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = WebUrl;
            try
            {
                p.Start();
            }
            catch
            { }
        }

        /// <summary>
        /// Only double clicks act here, toggling between maximized and normal and swapping the
        /// button image to match.
        /// </summary>
        private void Border_Top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                    this.btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/max.png"));
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    this.btnMax_Img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Main/norm.png"));
                }
            }
        }
    }
}
