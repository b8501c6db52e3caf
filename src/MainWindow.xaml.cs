/*
 * Main ribbon window. At construction it turns on logging when /log is on the command line, binds
 * the Exit, About, Register and Help routed commands to itself and fixes the thread culture. It
 * also opens or creates a per-user registry key for this product and version. After loading, it
 * runs the license check before the view model's own licence check, and a hyperlink opens the log
 * folder.
 */
using ActiveDirectoryPhotoEditor.Commands;
using ActiveDirectoryPhotoEditor.Utils;
using ActiveDirectoryPhotoEditor.ViewModel;
using LorsaRix_Common_WPF;
using Microsoft.Win32;
using ActiveDirectoryPhotoEditor.Properties;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace ActiveDirectoryPhotoEditor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Stays open for the window's lifetime; the Software and product parent keys are disposed
        /// right after it is created.
        /// </summary>
        RegistryKey _registryKey;

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; i++)
            {
                // The comparison lowercases the argument first, so /LOG also matches; args[0] is
                // the executable path.
                if (args[i].ToLower().Equals("/log"))
                {
                    Logger.LoggerEnabled = true;
                    Logger.WriteInfoLog("Started");
                }
            }

            InitializeComponent();

            BindCommands();

            // Sets en-US only as the UI thread's CurrentCulture, which governs number and date
            // formatting and parsing, not UI resource lookup.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");

            GuiException.ProgramName = Properties.Resources.ProductName;

            using (RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey("Software", true))
            using (RegistryKey productKey = softwareKey.CreateSubKey(Properties.Resources.ProductName))
            {
                _registryKey = productKey.CreateSubKey(Properties.Resources.ProductVersion);
            }

            if (_ribbon != null && _ribbon.BackStageButton != null)
            {
                _ribbon.BackStageButton.Visibility = Visibility.Collapsed;
            }              
        }

        /// <summary>
        /// Bind commands
        /// </summary>
        private void BindCommands()
        {
            CommandsBinder.BindExitCommand(this);
            CommandsBinder.BindAboutCommand(this);
            CommandsBinder.BindRegisterCommand(this);
            CommandsBinder.BindHelpCommand(this);
        }





        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = Logger.AppDataPath;             
                if (!String.IsNullOrEmpty(path))
                {
                    Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelperLog.Log(ex, "Cannot open log file folder!");
            }
        }



        private void RibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LicenseManager.CheckLicense(this);
            ((MainViewModel)DataContext).CheckLicence();
        }


    }
}
