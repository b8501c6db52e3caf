using ActiveDirectoryPhotoEditor.ViewModel;
using System.Collections.Generic;
using Xunit;

namespace ActiveDirectoryPhotoEditor.Tests
{
    public class MainViewModelTests
    {
        private static readonly ViewModelLocator Locator = new ViewModelLocator();

        [Fact]
        public void CheckLicenceTakesTheTrialStateThatLicenseManagerSettled()
        {
            MainViewModel main = Locator.MainVM;
            var changed = new List<string>();
            main.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            ApplicationSettings.Instance.IsTrialMode = false;
            try
            {
                main.CheckLicence();
            }
            finally
            {
                ApplicationSettings.Instance.IsTrialMode = true;
            }

            Assert.False(main.IsTrialMode);
            Assert.Contains(MainViewModel.IsTrialModePropertyName, changed);
            Assert.Same(main, Locator.MainVM);
        }
    }
}
