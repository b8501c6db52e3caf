/*
 * A modal dialog bound to itself that shows a default or caller-supplied message, optionally with
 * its Pro-only content, and closes with a true result through OkCommand.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.CommandWpf;

namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for ProOnlyDialog.xaml
    /// </summary>
    public partial class ProOnlyDialog : Window
    {
        public ICommand OkCommand { get; set; }
        public bool ShowProOnly { get; set; }
        public string CustomMessage { get; set; }

        public ProOnlyDialog(bool hideProOnly = false, string customMessage = "")
        {
            InitializeComponent();

            DataContext = this;
            OkCommand = new RelayCommand(() => { CloseDialog(); });
            // The flag is inverted, so by default (hideProOnly false) the Pro-only content is
            // shown.
            ShowProOnly = !hideProOnly;
            // Null and empty both fall back to the default text; a whitespace-only message is kept
            // as given.
            if(string.IsNullOrEmpty(customMessage))
            {
                CustomMessage = "This feature is only available on ActiveDirectory Photo Editor Pro.\nFor more information on benefits and prices of the Pro version, visit our website - ";
            }
            else
            {
                CustomMessage = customMessage;
            }
        }

        void CloseDialog()
        {
            DialogResult = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The clicked link's absolute address is handed to Process.Start, and Handled stops
            // further routing of the event.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
