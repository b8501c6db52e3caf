using System;
using System.Globalization;

namespace LorsaRix.Common
{
    /// <summary>
    /// Conversions that read the same text on every machine, whatever its regional settings.
    /// </summary>
    public static class ConvertUtil
    {
        public static DateTime cDate(object value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public static int cInt(object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
