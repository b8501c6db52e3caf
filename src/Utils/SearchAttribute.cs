/*
 * Describes one attribute a search can match on: either a built-in choice with a friendly label or
 * a custom attribute name shown as is. ToString returns the label, so list controls that display
 * objects through ToString show it.
 */
using System.ComponentModel;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class SearchAttribute
    {
        public enum BuiltInAttributes
        {
            [Description("Common name (cn)")]
            cn = 1,
            [Description("Username (sAMAccountName)")]
            sAMAccountName = 2,
            [Description("Ambiguous Name Resolution (anr)")]
            anr = 3,
            [Description("Email address (mail)")]
            mail = 4,
            [Description("Employee ID (employeeID)")]
            employeeID = 5
        }

        #region properties

        public bool IsBuiltInAttribute { get; set; }

        public string AttributeName { get; set; }

        public string DisplayName { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// The enum member names are the attribute names. BuiltInAttributes.mail gives
        /// AttributeName "mail" and DisplayName "Email address (mail)".
        /// </summary>
        public SearchAttribute(BuiltInAttributes builtInAttributes)
        {
            AttributeName = builtInAttributes.ToString();
            DisplayName = builtInAttributes.GetDescription();
            IsBuiltInAttribute = true;
        }

        /// <summary>
        /// IsBuiltInAttribute keeps its default of false here.
        /// </summary>
        public SearchAttribute(string attributeName)
        {
            this.AttributeName = attributeName;
            DisplayName = attributeName;
        }

        #endregion

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
