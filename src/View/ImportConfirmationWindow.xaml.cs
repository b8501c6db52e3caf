/*
 * Confirmation dialog that binds to its own ImportList of account and image link items. It returns
 * the user's choice through DialogResult: true from Confirm, false from Cancel.
 */
using ActiveDirectoryPhotoEditor.Model;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;


namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for ImportConfirmationWindow.xaml
    /// </summary>
    public partial class ImportConfirmationWindow : Window
    {
        public ICommand ConfirmCommand { get; set; }
        public ICommand CancelCommand { get; set; }

              
        /// <summary>
        /// Not created here, so it stays null until the caller assigns a list before showing the
        /// dialog.
        /// </summary>
        public List<AccountImageLinkItem> ImportList { get; set; }


        public ImportConfirmationWindow()
        {
            InitializeComponent();
            this.DataContext = this;

            ConfirmCommand = new RelayCommand(() => Confirm());
            CancelCommand = new RelayCommand(() =>Cancel());
        }

        private void Cancel()
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Confirm()
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
