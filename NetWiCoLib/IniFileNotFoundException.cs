using System;

namespace NetWiCoLib
{
    /// <summary>
    /// No configuration file matches the mask.
    /// </summary>
    public class IniFileNotFoundException : Exception
    {
        public IniFileNotFoundException(string message) : base(message)
        {
        }
    }
}
