using ActiveDirectoryPhotoEditor.View;
using LorsaRix.Licensing;
using System;

namespace LorsaRix_Common_WPF
{
    /// <summary>
    /// The Pro-only dialog without its Pro-only line, telling the licence status at start.
    /// </summary>
    public class NagWindow : ProOnlyDialog
    {
        public NagWindow(LicensingLibrary library, string webSite) : base(true, library.AdditionalInfo)
        {
            webSiteLink.NavigateUri = new Uri(webSite);
        }
    }
}
