/*
 * Dialog for entering a product key or, when opened with showFree, for choosing to continue as the
 * free version. For that mode the constructor sets a different title and a taller height. A result
 * of true means either a non-empty key was entered or FreeVersion was chosen, in which case the
 * key is cleared.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for ProductKeyWindow.xaml
    /// </summary>
    public partial class ProductKeyWindow : Window
    {
        public string ProductKey { get; set; }
        public bool ShowFree { get; set; }

        public ICommand OkCommand { get; set; }
        public ICommand FreeVersionCommand { get; set; }

        public bool FreeVersion { get; set; }

        public ProductKeyWindow(bool showFree = false)
        {
            InitializeComponent();
            DataContext = this;
            OkCommand = new RelayCommand(() => { Save(); });
            FreeVersionCommand = new RelayCommand(() => { ContinueAsFreeVersion(); });

            ShowFree = showFree;
            if(showFree)
            {
                Title = "ActiveDirectory Photo Editor - Choose version";
            }
            else
            {
                Title = "Activate Pro version";
            }
            Height = showFree ? 320 : 150;
        }

        private void ContinueAsFreeVersion()
        {
            ProductKey = string.Empty;
            FreeVersion = true;
            DialogResult = true;
        }

        public virtual void Save()
        {
            // An empty key shows a message and leaves the dialog open, because DialogResult stays
            // unset.
            if (string.IsNullOrEmpty(ProductKey))
            {
                MessageBox.Show("Cannot activate! The product key is empty!");
            }
            else
            {
                DialogResult = true;
            }
        }
    }
}
