using System;

namespace NetWiCoLib
{
    /// <summary>
    /// A configuration file holds an unknown section or a value that is not of its key's type.
    /// </summary>
    public class IniFileParseException : Exception
    {
        public IniFileParseException(string message) : base(message)
        {
        }
    }
}
