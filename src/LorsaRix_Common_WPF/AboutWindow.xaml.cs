/*
 * Dialog showing an AboutSettings, with itself as DataContext and an OK command that closes it.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace LorsaRix_Common_WPF
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutSettings Settings { get; set; }

        public ICommand OkCommand { get; set; }

        public AboutWindow(AboutSettings settings)
        {
            InitializeComponent();
            Settings = settings;
            OkCommand = new RelayCommand(() => { DialogResult = true; });
            // Set last because Settings and OkCommand raise no change notice, so bindings must
            // first evaluate after both are assigned.
            DataContext = this;
        }
    }
}
