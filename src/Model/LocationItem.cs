/*
 * Node in a checkable tree of directory locations, bindable through ObservableObject. Each node
 * keeps the distinguished name as given, keeps a copy with forward slashes escaped, and owns its
 * own ChildLocations collection. Besides PropertyChanged it raises IsCheckedChanged whenever
 * IsChecked is assigned, so a listener can react to checking without filtering PropertyChanged by
 * name.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace ActiveDirectoryPhotoEditor.Model
{
    public class LocationItem : ObservableObject
    {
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

        public const string IsCheckedPropertyName = "IsChecked";
        private bool _isChecked = false;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                Set(IsCheckedPropertyName, ref _isChecked, value);
                // Fires after PropertyChanged and on every assignment, including one that leaves
                // the value unchanged. The event args are null, so handlers must not read them.
                IsCheckedChanged?.Invoke(this, null);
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

        public const string RawDistinguishedNamePropertyName = "RawDistinguishedName";
        private string _rawDistinguishedName = string.Empty;
        public string RawDistinguishedName
        {
            get
            {
                return _rawDistinguishedName;
            }

            set
            {
                Set(RawDistinguishedNamePropertyName, ref _rawDistinguishedName, value);
            }
        }

        public const string IsLoadOnDemandPropertyName = "IsLoadOnDemand";
        /// <summary>
        /// Starts true for every new node, and nothing in this class clears it.
        /// </summary>
        private bool _isLoadOnDemand = true;
        public bool IsLoadOnDemand
        {
            get
            {
                return _isLoadOnDemand;
            }

            set
            {
                Set(IsLoadOnDemandPropertyName, ref _isLoadOnDemand, value);
            }
        }

        public const string IsSelectedPropertyName = "IsSelected";
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                Set(IsSelectedPropertyName, ref _isSelected, value);
            }
        }

        public const string ChildLocationsPropertyName = "ChildLocations";
        /// <summary>
        /// Each node gets its own empty collection, so children can be added without a null check.
        /// Replacing the whole collection raises PropertyChanged; adding to it raises only
        /// CollectionChanged.
        /// </summary>
        private ObservableCollection<LocationItem> _childLocations = new ObservableCollection<LocationItem>();
        public ObservableCollection<LocationItem> ChildLocations
        {
            get
            {
                return _childLocations;
            }

            set
            {
                Set(ChildLocationsPropertyName, ref _childLocations, value);
            }
        }

        public event EventHandler IsCheckedChanged;

        /// <summary>
        /// rawDistinguishedName must not be null, since Replace is called on it.
        /// </summary>
        public LocationItem(string name, string rawDistinguishedName)
        {
            RawDistinguishedName = rawDistinguishedName;
            Name = name;
            // Every '/' becomes '\/'. For example OU=A/B,DC=x is exposed here as OU=A\/B,DC=x,
            // while RawDistinguishedName keeps OU=A/B,DC=x.
            DistinguishedName = rawDistinguishedName.Replace("/", @"\/");
        }
    }
}
