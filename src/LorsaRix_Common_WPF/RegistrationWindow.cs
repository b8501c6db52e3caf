using ActiveDirectoryPhotoEditor.View;
using LorsaRix.Licensing;
using System.Windows;

namespace LorsaRix_Common_WPF
{
    /// <summary>
    /// The product key window in its "Activate Pro version" form, registering the key through the
    /// licensing library.
    /// </summary>
    public class RegistrationWindow : ProductKeyWindow
    {
        private readonly LicensingLibrary _library;

        public RegistrationWindow(LicensingLibrary library) : base(false)
        {
            _library = library;
        }

        /// <summary>
        /// Closes with true only when the library accepts the key; a refused key keeps the window open.
        /// </summary>
        public override void Save()
        {
            if (string.IsNullOrEmpty(ProductKey))
            {
                base.Save();
            }
            else if (_library.Register(ProductKey))
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("Cannot activate! The product key was refused.");
            }
        }
    }
}
