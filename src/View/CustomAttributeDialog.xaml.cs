/*
 * Dialog that serves as its own data context for editing a list of custom attribute names, stored
 * in Options as one comma-separated string. Add, Remove, Save and Cancel are relay commands. Only
 * Save writes back to Options, and it closes the dialog with DialogResult true.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;


namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for CustomAttributeDialog.xaml
    /// </summary>
    public partial class CustomAttributeDialog : Window
    {
        public string NewAttribute { get; set; }
        public string SelectedAttribute { get; set; }
        public ObservableCollection<string> AttributeList { get; set; }

        public ICommand AddCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public CustomAttributeDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            AttributeList = new ObservableCollection<string>();
            var options = Utils.Options.CustomADAttributes;
            // A null or empty stored value gives an empty list. Entries are not trimmed, so "a,b"
            // gives a and b, while "a, b" gives a and " b".
            if (!String.IsNullOrEmpty(options))
            {
                var list = options.Split(',');
                foreach (var item in list)
                {
                    AttributeList.Add(item);
                }
            }

            AddCommand = new RelayCommand(() => AddAttribute());
            SaveCommand = new RelayCommand(() => Save());
            CancelCommand = new RelayCommand(() => Cancel());
            RemoveCommand = new RelayCommand(() =>
            {
                // Removes only the first entry equal to the selected text, since AddAttribute lets
                // duplicates in.
                if (!String.IsNullOrEmpty(SelectedAttribute))
                {
                    AttributeList.Remove(SelectedAttribute);
                }
            });

        }

        private void Cancel()
        {
            this.DialogResult = false;
            this.Close();
        }


        private void Save()
        {
            // Mirrors the split in the constructor: items a and b are saved as "a,b", and an empty
            // list saves an empty string.
            Utils.Options.CustomADAttributes = String.Join(",", AttributeList);
            this.DialogResult = true;
            this.Close();
        }

        private void AddAttribute()
        {
            if(!String.IsNullOrEmpty(NewAttribute))
            {
                AttributeList.Add(NewAttribute);
            }
        }

     
    }
}
