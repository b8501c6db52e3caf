/*
 * Defines three account filter choices, each labeled through DescriptionAttribute.
 */
using System.ComponentModel;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public enum PhotoOptions
    {
        [Description("All accounts")]
        All = 1,

        [Description("Only with a photo")]
        WithPhoto,

        [Description("Only without photo")]
        WithoutPhoto
    }
}
