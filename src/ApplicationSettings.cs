using ActiveDirectoryPhotoEditor.Properties;
using System.ComponentModel;

namespace ActiveDirectoryPhotoEditor
{
    /// <summary>
    /// This class is used to handle application settings. It is a singleton
    /// </summary>
    sealed class ApplicationSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Unique instance (singleton)
        /// </summary>
        static readonly ApplicationSettings _instance = new ApplicationSettings();
        /// <summary>
        /// Single shared instance created eagerly by the static initializer, so every caller sees
        /// the same trial flag.
        /// </summary>
        public static ApplicationSettings Instance
        {
            get
            {
                return _instance;
            }
        }

       
        // Manage application settings
        private Settings _settings;


       
        /// <summary>
        /// Starts true and is only cleared by LicenseManager once a license is confirmed or
        /// registered; nothing here sets it back to true.
        /// </summary>
        public bool IsTrialMode { get => mIsTrialMode; set { mIsTrialMode = value; NotifyPropertyChanged("IsTrialMode"); } }




        bool mIsTrialMode = true;

        #region Event handling
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        /// <summary>
        /// Private constructor
        /// </summary>
        private ApplicationSettings()
        {
            // Keeps a reference to the synchronized default settings instance rather than creating
            // a separate settings object.
            _settings = Settings.Default;
        }

        /// <summary>
        /// Notify the property changed event
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, since raising a null event would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
