using GalaSoft.MvvmLight;

namespace ActiveDirectoryPhotoEditor.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public class NewVersionInfo
        {
            public string Version { get; set; }
            public string Changelog { get; set; }
        }

        public const string IsTrialModePropertyName = "IsTrialMode";
        private bool _isTrialMode = true;
        public bool IsTrialMode
        {
            get
            {
                return _isTrialMode;
            }

            set
            {
                Set(IsTrialModePropertyName, ref _isTrialMode, value);
            }
        }

        /// <summary>
        /// Takes the trial state that LicenseManager has settled.
        /// </summary>
        public void CheckLicence()
        {
            IsTrialMode = ApplicationSettings.Instance.IsTrialMode;
        }
    }
}
