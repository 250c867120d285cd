/*
 * Tests the library's error paths with xUnit: how IniReader handles client?.ini files, how
 * NetWiCoUDPClient behaves against a local Server that is started and then stopped mid-test, and
 * how FileOutput.GetLastValues handles missing or malformed files. The tests share the directory,
 * helper and port from DisplayTests.
 */
using System;
using System.IO;
using System.Threading;
using NetWiCoLib;
using NetWiCoServer;
using Xunit;

namespace NetWiCoDisplay.Tests
{
    public class LibraryTests
    {
        [Theory]
        [InlineData(null, typeof(IniFileNotFoundException))]
        [InlineData("[Client]\nMedium=Foo\n", typeof(IniFileParseException))]
        [InlineData("[Client]\nInterval=abc\n", typeof(IniFileParseException))]
        [InlineData("[Client]\nMedium=File\n[Other]\nKey=1\n", typeof(IniFileParseException))]
        [InlineData("[Client]\nMedium=File\n[Timer]\nKey=1\n", null)]
        public void IniReaderRejectsMissingFilesBadValuesAndUnknownSections(string client, Type expected)
        {
            // Clear all matching files first so a file left by an earlier case is never read; the
            // null case then leaves none, which must raise IniFileNotFoundException.
            foreach (string file in Directory.GetFiles(DisplayTests.Dir, "client?.ini"))
                File.Delete(file);
            if (client != null)
                DisplayTests.WriteFile("client1.ini", client);

            IniReader reader = new IniReader();
            // The cases expect a section outside this list, such as Other, to fail parsing, while
            // Timer is accepted.
            Exception err = Record.Exception(() => reader.ReadFromIniFiles("client?.ini", "SerialPort, Format, Timer"));
            // A null expected type means the read must succeed without any exception.
            Assert.Equal(expected, err == null ? null : err.GetType());
            // Parse errors must name the file that caused them.
            if (expected == typeof(IniFileParseException))
                Assert.Contains("client1.ini", err.Message);
        }

        [Fact]
        public void UdpClientFailsWithoutServerAndKeepsAnswerUntilItExpires()
        {
            NetWiCoUDPClient client = new NetWiCoUDPClient();
            client.ServerIpAddressString = "127.0.0.1";
            client.ServerUdpPort = DisplayTests.Port;
            client.SecondsBeforeExpiration = 1;
            NetWiCoUDPClient.WeightData data;
            int[] values;
            DateTime[] times;
            // With no server yet, neither a value nor a history exists for id 1.
            Assert.False(client.TryGetValue(1, out data));
            Assert.False(client.TryGetHistoryFrom(1, out values, out times, DateTime.MinValue));

            Server server = new Server(DisplayTests.Port, null, 0);
            server.Handle("1 40 s");
            Assert.False(client.TryGetValue(2, out data));
            Assert.True(client.TryGetValue(1, out data));
            Assert.True(client.TryGetHistoryFrom(1, out values, out times, DateTime.MinValue));
            // History asked from the first returned time must give nothing new, either false or an
            // empty array.
            Assert.False(client.TryGetHistoryFrom(1, out values, out times, times[0]) && values.Length > 0);
            server.Stop();

            // The value stays cached after the server stops.
            Assert.True(client.TryGetValue(1, out data));
            Assert.Equal(40, data.DisplayValue);
            // Sleeping 1100 ms passes the one-second expiration, so the cached answer is dropped.
            Thread.Sleep(1100);
            Assert.False(client.TryGetValue(1, out data));
        }

        [Fact]
        public void GetLastValuesFailsOnMissingOrBadFile()
        {
            string path = Path.Combine(DisplayTests.Dir, "bad.txt");
            FileOutput output = new FileOutput(2, 0);
            output.FileName = path;
            int[] values;
            File.Delete(path);
            // A missing file, an empty file and a non-numeric field must each make it return
            // false.
            Assert.False(output.GetLastValues(out values));
            File.WriteAllText(path, "");
            Assert.False(output.GetLastValues(out values));
            File.WriteAllText(path, "1;x\n");
            Assert.False(output.GetLastValues(out values));
        }
    }
}
