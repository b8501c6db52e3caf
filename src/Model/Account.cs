/*
 * Observable record of one directory account for binding. Each setter goes through MvvmLight's
 * Set, which stores the value and raises PropertyChanged under the matching name constant only
 * when the value differs. HasPhoto is computed from ImageSize rather than stored, so the ImageSize
 * setter also announces HasPhoto; the image bytes themselves never affect it.
 */
using GalaSoft.MvvmLight;

namespace ActiveDirectoryPhotoEditor.Model
{
    public class Account : ObservableObject
    {
        /// <summary>
        /// Each *PropertyName constant must stay equal to its property's name, because it is the
        /// name PropertyChanged reports and WPF bindings match on that name.
        /// </summary>
        public const string NamePropertyName = "Name";
        private string _name = string.Empty;
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                Set(NamePropertyName, ref _name, value);
            }
        }

        public const string DistinguishedNamePropertyName = "DistinguishedName";
        private string _distinguishedName = string.Empty;
        public string DistinguishedName
        {
            get
            {
                return _distinguishedName;
            }

            set
            {
                Set(DistinguishedNamePropertyName, ref _distinguishedName, value);
            }
        }

        public const string FirstNamePropertyName = "FirstName";
        private string _firstName = string.Empty;
        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                Set(FirstNamePropertyName, ref _firstName, value);
            }
        }

        public const string LastNamePropertyName = "LastName";
        private string _lastName = string.Empty;
        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                Set(LastNamePropertyName, ref _lastName, value);
            }
        }

        public const string ImageBytesPropertyName = "ImageBytes";
        /// <summary>
        /// Set compares arrays by reference. Assigning a new array with the same contents still
        /// raises a change, while changing the held array in place raises none.
        /// </summary>
        private byte[] _imageBytes = null;
        public byte[] ImageBytes
        {
            get
            {
                return _imageBytes;
            }

            set
            {
                Set(ImageBytesPropertyName, ref _imageBytes, value);
            }
        }
        
        public const string ImageSizePropertyName = "ImageSize";
        private double _imageSize = 0;
        public double ImageSize
        {
            get
            {
                return _imageSize;
            }

            set
            {
                Set(ImageSizePropertyName, ref _imageSize, value);
                // Raised on every ImageSize assignment, even when Set found the value unchanged.
                // HasPhoto has no setter of its own, so without this line its bindings would keep
                // a stale value.
                RaisePropertyChanged(HasPhotoPropertyName);
            }
        }

        public const string HasPhotoPropertyName = "HasPhoto";
        public bool HasPhoto
        {
            get
            {
                // Only a positive size counts as a photo. The default 0, or any negative size,
                // gives false whatever ImageBytes holds.
                return ImageSize > 0;
            }
        }

        public const string DescriptionPropertyName = "Description";
        private string _description = string.Empty;
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                Set(DescriptionPropertyName, ref _description, value);
            }
        }

        public const string EmailPropertyName = "Email";
        private string _email = string.Empty;
        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                Set(EmailPropertyName, ref _email, value);
            }
        }
    }
}
