/*
 * Shows a new version's changelog and, on install, downloads the matching installer into the temp
 * folder while a progress bar tracks it. On completion a failure is logged and reported and
 * installing is enabled again; otherwise the installer starts with "/S" and the application exits.
 * InstallCommand can execute only while IsInstalling is false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using ActiveDirectoryPhotoEditor.Utils;
using GalaSoft.MvvmLight.CommandWpf;
using static ActiveDirectoryPhotoEditor.ViewModel.MainViewModel;

namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public string ChangeText { get; set; }
        public string VersionText { get; set; }

        public ICommand InstallCommand { get; set; }
        public bool IsInstalling { get; set; }

        public UpdateWindow(NewVersionInfo updateInfo)
        {
            InitializeComponent();
            DataContext = this;

            ChangeText = updateInfo.Changelog;
            VersionText = updateInfo.Version;
            InstallCommand = new RelayCommand(() =>
            {
                InstallNewVersion();
            }, () => !IsInstalling);
        }

        void InstallNewVersion()
        {
            IsInstalling = true;
            progressBar.Visibility = Visibility.Visible;

            // For version "2.1" the name is ActiveDirectoryPhotoEditor_2.1.exe, used both in the
            // download address and as the temp file name.
            string installerName = "ActiveDirectoryPhotoEditor_" + VersionText + ".exe";

            Uri uri = new Uri("https://lorsarix.com/download/" + installerName);
            string targetPath = Path.Combine(Path.GetTempPath(), installerName);

            WebClient client = new WebClient();
            client.DownloadProgressChanged += OnDownloadProgressChanged;
            client.DownloadFileCompleted += OnDownloadComplete;
            // The target path is also passed as user state so the completion handler can read it
            // back from e.UserState.
            client.DownloadFileAsync(uri, targetPath, targetPath);
        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
        }

        void OnDownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            WebClient client = sender as WebClient;
            // Both handlers are detached before anything else, so this client raises no further
            // events into the window.
            client.DownloadProgressChanged -= OnDownloadProgressChanged;
            client.DownloadFileCompleted -= OnDownloadComplete;

            if (e.Error != null)
            {
                e.Error.Log("Cannot download the update").DisplaySorry(false);
                IsInstalling = false;
                return;
            }
            if (e.Cancelled)
            {
                Environment.Exit(1);
            }

            // The downloaded file is run with the "/S" argument and no window, then this process
            // exits with code 1, leaving the installer running on its own.
            ProcessStartInfo startInfo = new ProcessStartInfo((string)e.UserState, "/S");
            startInfo.CreateNoWindow = true;
            Process.Start(startInfo);
            //close app
            Environment.Exit(1);
        }
    }
}
