using System;

namespace NetWiCoLib
{
    public static class Tools
    {
        /// <summary>
        /// Reads 1/0 and true/false in any case; any other text gives defaultValue.
        /// </summary>
        public static bool ToBool(string text, bool defaultValue)
        {
            string value = (text ?? "").Trim().ToLowerInvariant();
            if (value == "1" || value == "true")
                return true;
            if (value == "0" || value == "false")
                return false;
            return defaultValue;
        }
    }
}
