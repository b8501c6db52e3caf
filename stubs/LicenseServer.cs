// Stand-in for the maker's licence server, which can't be had here: it confirms no key, ever.
namespace LorsaRix.Licensing
{
    public static class LicenseServer
    {
        public static bool Confirm(string productCode, string licenseKey, string userId)
        {
            return false;
        }
    }
}
