/*
 * Plain holder for the texts an about window shows. AboutWindow takes one in its constructor and
 * exposes it as Settings.
 */
namespace LorsaRix_Common_WPF
{
    public class AboutSettings
    {
        public string CompanyName { get; set; }
        public string ProgramName { get; set; }
        public string Version { get; set; }
        public string SalesEmail { get; set; }
        public string SalesPhone { get; set; }
        public string SupportEmail { get; set; }
        public string WebSite { get; set; }
        public string LicenseStatus { get; set; }
    }
}
