/*
 * Three enumerations whose members are all numbered from 1, so default(T), which is 0, matches no
 * named member.
 */
using System.ComponentModel;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public enum AccountType
    {
        /// <summary>
        /// These descriptions are what EnumHelper and EnumDescriptionTypeConverter display.
        /// </summary>
        [Description("Users")]
        Users = 1,
        [Description("Contacts")]
        Contacts = 2
    }

    public enum AppMode
    {
        Search = 1,
        Import = 2,
        Export = 3
    }

    public enum PhotoADAttribute
    {
        jpegPhoto = 1,
        thumbnailPhoto = 2
    }
}
