/*
 * Extension that reads a member's [Description] text and falls back to the member name.
 * AccountType.Users gives "Users", and AppMode.Search, which has no attribute, gives "Search".
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public static class EnumHelper
    {
        public static string GetDescription(this Enum value)
        {
            DescriptionAttribute attribute = (DescriptionAttribute)value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
