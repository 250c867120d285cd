/*
 * Drives the Display form end to end. Where a test needs a server, it starts a Server on the fixed
 * loopback Port and feeds it readings through Handle. The test then pumps Application.DoEvents
 * until a cell shows the expected text and colour. The constructor clears leftovers from earlier
 * runs. Dispose closes the form through the tray menu and stops the server, so the next test can
 * bind the same port.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NetWiCoDisplay;
using NetWiCoLib;
using NetWiCoServer;
using Xunit;

namespace NetWiCoDisplay.Tests
{
    /// <summary>
    /// Each test writes client?.ini and display.ini into the test's folder, builds the Display as
    /// Main does, pumps its message loop and reads the cells' labels.
    /// </summary>
    public class DisplayTests : IDisposable
    {
        public const int Port = 47001;
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        private Display display;
        private Server server;

        public DisplayTests()
        {
            // Old values files are deleted because FileOutput keeps the slots it finds in an
            // existing file.
            foreach (string file in Directory.GetFiles(Dir, "client?.ini").Concat(Directory.GetFiles(Dir, "*.txt")))
                File.Delete(file);
            // Names and time are shown by default; the test that hides them overwrites this file.
            WriteFile("display.ini", "[Display]\nShowNames=1\nShowTime=1\n");
        }

        public void Dispose()
        {
            // Closing through the tray runs the close path the tests check, which saves the
            // position and resets the values file.
            if (display != null)
                CloseThroughTray();
            if (server != null)
                server.Stop();
        }

        public static void WriteFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(Dir, name), text);
        }

        private static void WriteClient(int number, string medium, string network, string output = "")
        {
            // Interval=100 keeps updates well inside WaitFor's five seconds, and [SerialPort]
            // passes the IniReader only because that section is listed as skipped.
            WriteFile(String.Format("client{0}.ini", number), String.Format(
                "[Client]\nInterval=100\nMedium={0}\n[Network]\nServerIpAddress=127.0.0.1\nServerUdpPort={1}\n{2}\n[Output]\n{3}\n[SerialPort]\nPort=COM1\n",
                medium, Port, network, output));
        }

        private void Open()
        {
            display = new Display(false);
            Assert.False(display.Error);
            display.Show();
        }

        /// <summary>
        /// The tray menu's close minimizes, then closes. Mono's window manager reports the
        /// minimized state only after a round trip, so the test minimizes and waits first.
        /// </summary>
        private void CloseThroughTray()
        {
            display.WindowState = FormWindowState.Minimized;
            WaitFor(() => display.WindowState == FormWindowState.Minimized);
            display.ContextMenuStrip.Items[0].PerformClick();
            Application.DoEvents();
            display.Dispose();
            // Setting display to null keeps Dispose from closing the form a second time.
            display = null;
        }

        private ucDisplay Cell(int index)
        {
            // Single throws unless the form holds exactly one TableLayoutPanel; cells are taken in
            // the order of its Controls.
            return display.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ucDisplay>().ElementAt(index);
        }

        private Label Label(int cell, string name)
        {
            return (Label)Cell(cell).Controls[name];
        }

        /// <summary>
        /// Polls every 10 ms for up to 5 s, pumping messages so the form's updates can run. The
        /// final Assert fails the test when the condition is still false.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        private void WaitForCell(int cell, string text, Color color)
        {
            WaitFor(() => Label(cell, "lblDisplay").Text == text && Label(cell, "lblDisplay").ForeColor == color);
        }

        [Theory]
        [InlineData(3, 1, 3)]
        [InlineData(5, 2, 3)]
        public void StartLaysOutOneCellPerClientFile(int scales, int columns, int rows)
        {
            for (int i = 1; i <= scales; i++)
                WriteClient(i, "File", "", "File=missing.txt");
            Open();
            TableLayoutPanel table = display.Controls.OfType<TableLayoutPanel>().Single();
            Assert.Equal(scales, table.Controls.Count);
            Assert.Equal(columns, table.ColumnStyles.Count);
            Assert.Equal(rows, table.RowStyles.Count);
            // With 5 scales in 2 columns and 3 rows the expected size is 162*2+15 by 70*3+30,
            // which is 339 by 240.
            Assert.Equal(new Size(162 * columns + 15, 70 * rows + 30), display.Size);
            // missing.txt does not exist, so FileOutput cannot read it and the cell is expected to
            // show a red Err.
            WaitForCell(scales - 1, "Err", Color.Red);
        }

        [Fact]
        public void DisplayIniHidesLabelsAndTrayCloseSavesPosition()
        {
            // The two flags are written as 0 and false, so both spellings are expected to hide
            // their labels.
            WriteFile("display.ini", "[Display]\nShowNames=0\nShowTime=false\nLocationX=30\nLocationY=40\n");
            WriteClient(1, "File", "", "File=missing.txt");
            Open();
            WaitForCell(0, "Err", Color.Red);
            Assert.False(Label(0, "lblNetName").Visible);
            Assert.False(Label(0, "lblTime").Visible);
            Assert.Equal(new Point(30, 40), display.Location);

            display.Location = new Point(50, 60);
            CloseThroughTray();
            string saved = File.ReadAllText(Path.Combine(Dir, "display.ini"));
            Assert.Contains("LocationX=50", saved);
            Assert.Contains("LocationY=60", saved);
        }

        [Fact]
        public void ServerMediumShowsReadingsErrorsAndNames()
        {
            server = new Server(Port, null, 0);
            server.Handle("1 name Vaha A");
            server.Handle("2 name Jina");
            server.Handle("2 err");
            WriteClient(1, "Server", "NetId=1");
            WriteClient(2, "Server", "NetId=2\nNetName=Moje");
            // Server knows no scale 9, so it answers UNKNOWN and TryGetValue fails, which is
            // expected to show Err.
            WriteClient(3, "Server", "NetId=9");
            Open();

            server.Handle("1 150");
            // A reading without s is moving and is expected in DarkGreen; stable readings show in
            // Black.
            WaitForCell(0, "150", Color.DarkGreen);
            Assert.Equal("Vaha A", Label(0, "lblNetName").Text);
            Assert.NotEqual("00:00:00", Label(0, "lblTime").Text);
            server.Handle("1 160 s");
            WaitForCell(0, "160", Color.Black);
            Assert.Equal(160, Cell(0).StandStillValue);

            // Scale 2 is marked err on the server. Its own NetName from the ini is expected to
            // show instead of the server's name.
            WaitForCell(1, "---", Color.Red);
            Assert.Equal("Moje", Label(1, "lblNetName").Text);
            WaitForCell(2, "Err", Color.Red);
        }

        [Fact]
        public void DatabaseMediumShowsRecordedReadingsInTurn()
        {
            server = new Server(Port, null, 0);
            server.Handle("3 10 s");
            WriteClient(1, "Database", "NetId=3");
            Open();
            WaitForCell(0, "10", Color.Black);

            server.Handle("3 20 s");
            server.Handle("3 30 s");
            WaitForCell(0, "30", Color.Black);
        }

        [Fact]
        public void ServerCellWritesStableReadingsThatFileCellShows()
        {
            string values = Path.Combine(Dir, "values.txt");
            server = new Server(Port, null, 0);
            // Cell 1 owns slot 1 of two and adds a date line; cell 2 reads slot 1 with the default
            // count of one.
            WriteClient(1, "Server", "NetId=1", String.Format("File={0}\nValuesInFileCount=2\nValuesInFileIndex=1\nFullDateTimePattern=yyyy-MM-dd HH:mm:ss", values));
            WriteClient(2, "File", "", String.Format("File={0}\nValuesInFileIndex=1", values));
            Open();
            // Opening resets slot 1 in an array of Math.Max(2, 2) = 2 values, which gives "0;0".
            Assert.Equal("0;0", File.ReadAllLines(values)[0]);

            server.Handle("1 55");
            WaitForCell(0, "55", Color.DarkGreen);
            // A moving reading is not written, so the file still holds "0;0".
            Assert.Equal("0;0", File.ReadAllLines(values)[0]);

            server.Handle("1 70 s");
            WaitForCell(1, "70", Color.Black);
            string[] lines = File.ReadAllLines(values);
            Assert.Equal("0;70", lines[0]);
            // ParseExact throws, and so fails the test, unless the second line follows the
            // pattern.
            DateTime.ParseExact(lines[1], "yyyy-MM-dd HH:mm:ss", null);

            CloseThroughTray();
            Assert.Equal("0;0", File.ReadAllLines(values)[0]);
        }

        [Fact]
        public void UdpMulticastMediumShowsDatagramsSentToItsGroup()
        {
            server = new Server(Port, "239.1.2.3", Port + 1);
            WriteClient(1, "UdpMulticast", String.Format("MulticastIpAddress=239.1.2.3\nMulticastUdpPort={0}", Port + 1));

            // A cell listens from its constructor on, but takes no datagram before its window exists.
            IniReader reader = new IniReader();
            reader.ReadFromIniFiles("client?.ini", "SerialPort");
            using (ucDisplay early = new ucDisplay(reader.Data[0], true, true))
            {
                server.Handle("1 77 s");
                // The sleep gives the datagram time to arrive; the value is expected to stay 0.
                Thread.Sleep(300);
                Assert.Equal(0, early.DisplayValue);
            }

            Open();
            server.Handle("1 88 s");
            WaitForCell(0, "88", Color.Black);
        }
    }
}
