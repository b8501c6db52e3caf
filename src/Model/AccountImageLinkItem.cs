/*
 * Plain holder of three strings with no behaviour, and nothing here links the three names to each
 * other.
 */
namespace ActiveDirectoryPhotoEditor.Model
{
    public class AccountImageLinkItem
    {
        public string LinkName { get; set; }
        
        public string FullFileName { get; set; }
        
        public string FileName { get; set; }
    }
}
