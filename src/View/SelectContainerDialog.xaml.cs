/*
 * Builds a lazily loaded tree of Active Directory containers for the user to check. Setup must run
 * first: it resolves the domain from the connection's context or the current domain, records one
 * domain controller's name and adds the domain root as the only top-level item. When the tree
 * control asks for an item's children, the handler finds the selected item and LoadChilds queries
 * that controller one level down. Every item created is hooked to IsCheckedChanged, which rebuilds
 * SelectedLocations by walking the whole tree; OK keeps that list, Cancel clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ActiveDirectoryPhotoEditor.Model;
using ActiveDirectoryPhotoEditor.Utils;
using GalaSoft.MvvmLight.CommandWpf;
using Syncfusion.Windows.Tools.Controls;

namespace ActiveDirectoryPhotoEditor.View
{
    /// <summary>
    /// Interaction logic for SelectContainerDialog.xaml
    /// </summary>
    public partial class SelectContainerDialog : Window
    {
        /// <summary>
        /// When null, the current domain and the current Windows identity are used instead of
        /// explicit credentials.
        /// </summary>
        private Connection connection;

        public ObservableCollection<LocationItem> LocationItems { get; set; } = new ObservableCollection<LocationItem>();
        public ObservableCollection<LocationItem> SelectedLocations { get; set; } = new ObservableCollection<LocationItem>();
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Filled by Setup and used by LoadChilds as the server in every child LDAP path.
        /// </summary>
        private string domainControllerName = string.Empty;

        public SelectContainerDialog(Connection con)
        {
            InitializeComponent();

            DataContext = this;
            OkCommand = new RelayCommand(OK);
            CancelCommand = new RelayCommand(Cancel);

            connection = con;
        }

        public void Setup()
        {
            Domain domain = null;
            if (connection != null)
            {
                domain = Domain.GetDomain(connection.GetContext());
            }
            else
            {
                domain = Domain.GetCurrentDomain();
            }
            // Only the controller's name is kept and the controller object is disposed at once, so
            // all later child queries go to this one server.
            using (DomainController controller = domain.FindDomainController())
            {
                domainControllerName = controller.Name;
            }
            using (DirectoryEntry entry = domain.GetDirectoryEntry())
            {
                // The root shows the domain's DNS name but carries the domain entry's
                // distinguishedName, which LoadChilds later uses as its search base.
                LocationItems.Add(CreateLocationItem(domain.Name, Convert.ToString(entry.Properties["distinguishedName"].Value), true));
            }
            domain.Dispose();
        }

        private LocationItem CreateLocationItem(string name, string dn, bool isRoot = false)
        {
            // Every item, root or child, is subscribed so that any change to a check box
            // recomputes SelectedLocations.
            LocationItem item = new LocationItem(name, dn);
            item.IsCheckedChanged += UpdateSelectedLocations;

            return item;
        }

        private void LoadChilds(LocationItem locationItem)
        {
            //remove childs first
            locationItem.ChildLocations.Clear();

            using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + domainControllerName + "/" + locationItem.DistinguishedName))
            {
                entry.AuthenticationType = AuthenticationTypes.Secure;
                // Explicit credentials are set only for a connection with a non-blank user name;
                // otherwise the bind uses the current security context.
                if (connection != null)
                {
                    if (!string.IsNullOrWhiteSpace(connection.Username))
                    {
                        entry.Username = connection.Username;
                        entry.Password = connection.Password;
                    }
                }

                using (DirectorySearcher mySearcher = new DirectorySearcher(entry))
                {
                    // A non-zero PageSize makes the search paged, so containers with more children
                    // than the server's size limit still return them all.
                    mySearcher.PageSize = 1000;
                    mySearcher.CacheResults = false;
                    // OneLevel returns only direct children, matching the tree's
                    // one-level-per-expansion loading.
                    mySearcher.SearchScope = SearchScope.OneLevel;
                    mySearcher.PropertiesToLoad.AddRange(new[] { "name", "distinguishedName", "objectClass" });
                    // Matches containers, organizational units and builtinDomain objects while
                    // excluding group policy containers.
                    mySearcher.Filter = "(&(|(objectClass=container)(objectClass=organizationalUnit)(objectClass=builtinDomain))(!objectClass=groupPolicyContainer))";

                    using (SearchResultCollection rawResults = mySearcher.FindAll())
                    {
                        if (rawResults == null)
                        {
                            return;
                        }

                        foreach (SearchResult result in rawResults)
                        {
                            //if properties do not contain dn, cannot add this item
                            if (result.Properties.Contains("distinguishedName"))
                            {
                                string childName = string.Empty;
                                // When the name attribute is missing, the display name is parsed
                                // from the first component of the DN.
                                if (result.Properties.Contains("name"))
                                {
                                    childName = Convert.ToString(result.Properties["name"][0]);
                                }
                                else
                                {
                                    childName = GetName(Convert.ToString(result.Properties["distinguishedName"][0]));
                                }
                                locationItem.ChildLocations.Add(CreateLocationItem(childName, Convert.ToString(result.Properties["distinguishedName"][0])));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For "OU=Sales\,East,DC=corp", GetParts yields "OU=Sales\,East" and "DC=corp", and
        /// cutting through the first '=' gives "Sales\,East", escape kept. On any exception the
        /// error is logged and the whole DN is returned.
        /// </summary>
        private string GetName(string nameDN)
        {
            if (string.IsNullOrEmpty(nameDN))
                return string.Empty;

            string cn = nameDN;

            try
            {
                List<string> parts = GetParts(nameDN);
                cn = parts[0].Remove(0, parts[0].IndexOf('=') + 1);
                return cn;
            }
            catch (Exception excp)//if anything went wrong, fallback to return whole string
            {
                ExceptionHelperLog.Log(excp, "Error parsing DN " + nameDN);
                return cn;
            }
        }

        /// <summary>
        /// Splits at each comma not preceded by a backslash; the appended comma makes the last
        /// component get emitted as well.
        /// </summary>
        private static List<string> GetParts(string dn)
        {
            List<string> output = new List<string>();
            int index = 0;
            dn = dn + ",";
            for (int n = 0; n < dn.Length; n++)
            {
                if ((dn[n] == ',') && (!(dn[n - 1] == '\\')))
                {
                    output.Add(dn.Substring(index, n - index));
                    index = n + 1;
                }
            }

            return output;
        }

        private void Cancel()
        {
            SelectedLocations.Clear();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The list is rebuilt from scratch on every change rather than patched, in depth-first
        /// tree order.
        /// </summary>
        private void UpdateSelectedLocations(object sender, EventArgs e)
        {
            SelectedLocations.Clear();
            UpdateSelectedLocations(LocationItems);
        }

        private void UpdateSelectedLocations(ObservableCollection<LocationItem> locationItems)
        {
            foreach (LocationItem item in locationItems)
            {
                // Children are walked whether or not their parent is checked, so a checked parent
                // and its checked children all appear.
                if (item.IsChecked)
                {
                    SelectedLocations.Add(item);
                }
                if (item.ChildLocations.Count > 0)
                {
                    UpdateSelectedLocations(item.ChildLocations);
                }
            }
        }

        private void OK()
        {
            DialogResult = true;
            Close();
        }

        private void TreeViewAdv_LoadOnDemand(object sender, LoadonDemandEventArgs args)
        {
            // The expanding node is selected first; its LocationItem is then found by searching
            // the model for the item whose IsSelected is true.
            args.TreeViewItem.IsSelected = true;
            Logger.WriteDebugLog("TreeViewAdv_LoadOnDemand");
            LocationItem selectedItem = GetSelectedItem(LocationItems);
            if (selectedItem != null)
            {
                Logger.WriteDebugLog("Found selectedItem!");
                LoadChilds(selectedItem);
                // Cleared once the children are loaded; nothing in this class sets it back to
                // true.
                selectedItem.IsLoadOnDemand = false;
            }
            else
            {
                Logger.WriteDebugLog("Could not find selectedItem!");
            }
        }

        /// <summary>
        /// Depth-first search that checks each item before its children and returns the first
        /// selected one, or null when none is.
        /// </summary>
        private LocationItem GetSelectedItem(ObservableCollection<LocationItem> locationItems)
        {
            foreach (LocationItem item in locationItems)
            {
                if (item.IsSelected)
                    return item;

                if (item.ChildLocations.Count > 0)
                {
                    LocationItem loc = GetSelectedItem(item.ChildLocations);
                    if (loc != null)
                        return loc;
                }
            }

            return null;
        }
    }
}
