/*
 * Finds the configuration files by mask in the program's folder, sorts them by name and turns each
 * into an Ini, rejecting a file with a section that is neither known nor listed as skipped. Keys
 * are read one by one through TA_INIDocument.GetValue, and a key missing from the file keeps the
 * Ini field's initial value. A value that does not convert is rethrown as IniFileParseException
 * naming the file, section and key. Data is replaced only after every file has been read, so any
 * exception leaves the previous Data in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NetWiCoLib
{
    /// <summary>
    /// Reads the display's client?.ini files, one Ini a file.
    /// </summary>
    public class IniReader
    {
        private static readonly string[] KnownSections = { "Client", "Network", "Output" };

        public Ini[] Data = new Ini[0];

        /// <summary>
        /// Reads every file matching mask in the program's folder into Data, in name order.
        /// skippedSections (comma separated) name sections that belong to other programs and are
        /// let through unread; any other unknown section is an error.
        /// </summary>
        public void ReadFromIniFiles(string mask, string skippedSections)
        {
            // The search is in the program's base folder, not the working directory, which is why
            // the tests write their files there.
            string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, mask);
            if (files.Length == 0)
                throw new IniFileNotFoundException(String.Format("Konfigurační soubor {0} nenalezen.", mask));
            // The order of Data follows the sorted names, e.g. client1.ini, client2.ini and
            // client3.ini give Data[0], Data[1] and Data[2].
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);

            // With "SerialPort" the allowed list is Client, Network, Output and SerialPort;
            // skippedSections must not be null.
            List<string> allowed = KnownSections.Concat(skippedSections.Split(',').Select(s => s.Trim())).ToList();
            Data = files.Select(file => Read(file, allowed)).ToArray();
        }

        private Ini Read(string file, List<string> allowed)
        {
            TA_INIDocument doc = new TA_INIDocument(file);
            string name = Path.GetFileName(file);
            // Every section is checked before any key is read, so an unknown section fails the
            // file even when all its keys are valid; the check ignores case, so [network] passes.
            foreach (string section in doc.Sections)
                if (!allowed.Contains(section, StringComparer.OrdinalIgnoreCase))
                    throw new IniFileParseException(String.Format("Soubor {0}: neznámá sekce [{1}].", name, section));

            Ini ini = new Ini();
            // Each call passes the field's current value as the default, so a missing key leaves
            // the Ini initializer in place.
            ini.Client.Interval = Get(doc, name, "Client", "Interval", ini.Client.Interval);
            ini.Client.Medium = Get(doc, name, "Client", "Medium", ini.Client.Medium);
            ini.Network.NetId = Get(doc, name, "Network", "NetId", ini.Network.NetId);
            ini.Network.NetName = Get(doc, name, "Network", "NetName", ini.Network.NetName);
            ini.Network.ServerIpAddress = Get(doc, name, "Network", "ServerIpAddress", ini.Network.ServerIpAddress);
            ini.Network.ServerUdpPort = Get(doc, name, "Network", "ServerUdpPort", ini.Network.ServerUdpPort);
            ini.Network.MulticastIpAddress = Get(doc, name, "Network", "MulticastIpAddress", ini.Network.MulticastIpAddress);
            ini.Network.MulticastUdpPort = Get(doc, name, "Network", "MulticastUdpPort", ini.Network.MulticastUdpPort);
            ini.Output.File = Get(doc, name, "Output", "File", ini.Output.File);
            ini.Output.ValuesInFileCount = Get(doc, name, "Output", "ValuesInFileCount", ini.Output.ValuesInFileCount);
            ini.Output.ValuesInFileIndex = Get(doc, name, "Output", "ValuesInFileIndex", ini.Output.ValuesInFileIndex);
            ini.Output.FullDateTimePattern = Get(doc, name, "Output", "FullDateTimePattern", ini.Output.FullDateTimePattern);
            return ini;
        }

        private T Get<T>(TA_INIDocument doc, string file, string section, string key, T defaultValue)
        {
            try
            {
                return doc.GetValue<T>(section, key, defaultValue);
            }
            catch (Exception err) when (err is FormatException || err is ArgumentException || err is OverflowException)
            {
                // The placeholders are {0} file, {1} section and {2} key, so the key is printed
                // before the section.
                throw new IniFileParseException(String.Format("Soubor {0}: neplatná hodnota klíče {2} v sekci [{1}].", file, section, key));
            }
        }
    }
}
