/*
 * Builds an always-on-top window with one ucDisplay tile per client configuration, arranged in a
 * grid or a single column, and keeps it reachable from the notification-area icon. The constructor
 * reads the client INI files and display.ini (name and time flags, saved position). Any fatal
 * problem sets the Error flag, which Program checks before running the form. Display_Load then
 * trims the table's columns, adds rows, sizes the window and creates the tiles. A user close only
 * minimizes and hides the window; the close menu item or any other close reason saves the last
 * normal-state position back to display.ini.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NetWiCoLib;
using System.Reflection;

namespace NetWiCoDisplay
{
    public partial class Display : Form
    {
        /// <summary>
        /// Pattern handed to IniReader for the client configuration files; each entry that ends up
        /// in iniReader.Data becomes one tile.
        /// </summary>
        private const string INI_MASK = "client?.ini";
        /// <summary>
        /// Resolved in the directory of the executing assembly, not the current directory.
        /// </summary>
        private const string INI_FILE = "display.ini";

        private string displaySectionName = "Display";
        private string displayIniFile = "";

        /// <summary>
        /// Defaults that stay in force when the matching key in display.ini is empty.
        /// </summary>
        private bool _showNames = true;
        private bool _showTime = true;
        /// <summary>
        /// True gives a single column of tiles; Display_Load can also switch it on for one or three
        /// configurations.
        /// </summary>
        private bool _addRowsOnly = false;
        private bool _error = false;

        private TA_INIDocument displayIni = null;

        /// <summary>
        /// Position last seen while the window was Normal; this, not the current Location, is
        /// written to display.ini on close.
        /// </summary>
        private int lastXLocation = 0;
        private int lastYLocation = 0;

        public Display(bool addRowsOnly)
        {
            _addRowsOnly = addRowsOnly;

            iniReader = new IniReader();
            try
            {
                // Second argument lists the sections requested from each client file.
                iniReader.ReadFromIniFiles(INI_MASK, "SerialPort, Format, Timer");
            }
            catch (IniFileParseException ex)
            {
                MessageBox.Show(ex.Message, "Chyba konfigurace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Each failure only sets the flag, so the constructor ends with Close instead of
                // InitializeComponent and Program skips Application.Run.
                _error = true;
            }
            catch (IniFileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Soubor nenalezen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _error = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(String.Format("{0}\n\r{1}", err.Message, err.StackTrace), "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _error = true;
            }

            //read display INI file
            string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            displayIniFile = Path.Combine(appPath, INI_FILE);
            // A missing display.ini is treated like a failed client read and sets the error flag.
            if (!File.Exists(displayIniFile))
            {
                MessageBox.Show(String.Format("Konfigurační soubor {0} nenalezen.", INI_FILE), "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _error = true;
            }
            else
            {
                try
                {
                    displayIni = new TA_INIDocument(displayIniFile);
                    string strVal;

                    strVal = displayIni.GetValue<string>(displaySectionName, "ShowNames", "");
                    // An empty value keeps the default; otherwise the text goes through
                    // Tools.ToBool with false as its second argument.
                    if (strVal.Length > 0)
                        _showNames = Tools.ToBool(strVal, false);

                    strVal = displayIni.GetValue<string>(displaySectionName, "ShowTime", "");
                    if (strVal.Length > 0)
                        _showTime = Tools.ToBool(strVal, false);

                    string xLocation = displayIni.GetValue<string>(displaySectionName, "LocationX", "");
                    string yLocation = displayIni.GetValue<string>(displaySectionName, "LocationY", "");
                    bool bLocation = false;
                    int xVal=0;
                    int yVal=0;
                    // Both keys must be present and both must parse; with X "100" and Y empty, no
                    // saved position is applied.
                    if (xLocation.Length > 0 && yLocation.Length > 0)
                        bLocation=Int32.TryParse(xLocation,out xVal) && Int32.TryParse(yLocation, out yVal);
                    // Only the upper bound is checked against the primary screen, so X 2000 on a
                    // 1920-pixel-wide screen falls back to the default location.
                    if (bLocation && xVal < Screen.PrimaryScreen.Bounds.Width && yVal < Screen.PrimaryScreen.Bounds.Height)
                    {
                        //nutné nastavit před načtením komponent
                        this.Location = new Point(xVal, yVal);
                        lastXLocation = xVal;
                        lastYLocation = yVal;
                        this.StartPosition = FormStartPosition.Manual;
                    }
                    else
                        this.StartPosition = FormStartPosition.WindowsDefaultLocation;
                   
                }
                catch (Exception err)
                {
                    // A failure here is shown but does not set the error flag, so the window still
                    // opens with whatever defaults were already in place.
                    MessageBox.Show(String.Format("Chyba při čtení konfigurace displeje.\r\n{0}", err.Message), "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (_error)
                this.Close();
            else
                InitializeComponent();
        }

        /// <summary>
        /// Read by Program right after construction to decide whether to run the form.
        /// </summary>
        public bool Error
        {
            get
            {
                return _error;
            }
        }

        private void Display_Load(object sender, EventArgs e)
        {
            if (!_error)
            {
                // Starting from the five designer column styles, each threshold drops one: 21 or
                // more configurations keep 5 columns, 10 keep 3, 5 keep 2, and 3 or 1 keep 1 and
                // switch to row-only layout.
                if (!_addRowsOnly)
                {
                    //odstranit nevyužité
                    if (iniReader.Data.Length <= 20)
                        tlpOutput.ColumnStyles.RemoveAt(1);
                    if (iniReader.Data.Length <= 12)
                        tlpOutput.ColumnStyles.RemoveAt(1);
                    if (iniReader.Data.Length <= 8)
                        tlpOutput.ColumnStyles.RemoveAt(1);


                    if (iniReader.Data.Length == 1 || iniReader.Data.Length == 3)
                    {
                        tlpOutput.ColumnStyles.RemoveAt(1);
                        _addRowsOnly = true;
                    }
                }
                else
                    while (tlpOutput.ColumnStyles.Count > 1)
                        tlpOutput.ColumnStyles.RemoveAt(1);

                //přidat řádky
                int initCol = tlpOutput.ColumnStyles.Count;
                // Row-only mode adds one row for each configuration beyond the first, so 4
                // configurations give 4 rows.
                if (_addRowsOnly)
                {
                    for (int i = 1; i < iniReader.Data.Length; i += 1)
                        tlpOutput.RowStyles.Add(new RowStyle());
                }
                else
                {
                    // Adds one row for each further full or partial group of initCol: 10
                    // configurations in 3 columns step through i = 3, 6, 9, giving 4 rows.
                    for (int i = tlpOutput.ColumnStyles.Count; i < iniReader.Data.Length; i += initCol)
                        tlpOutput.RowStyles.Add(new RowStyle());
                }
        

                //odrovnat velikost
                bool fullWidth = false;
                bool fullHeight = false;



                // Each column gets 162 pixels plus 15 overall, so 3 columns give 501; anything
                // wider than the screen is clamped to it and turns on horizontal scrolling.
                int width = 162 * initCol + 15;
                if (width > Screen.PrimaryScreen.Bounds.Width)
                {
                    fullWidth = true;
                    width = Screen.PrimaryScreen.Bounds.Width;
                }

                // Each row gets 70 pixels plus 30, so 4 rows give 310, clamped to the screen
                // height in the same way.
                int height = tlpOutput.RowStyles.Count * 70 + 30;
                if (height > Screen.PrimaryScreen.Bounds.Height)
                {
                    fullHeight = true;
                    height = Screen.PrimaryScreen.Bounds.Height;
                }


                this.Size = new Size(width, height);




                int j = 0;
                int k = 0;
                // Tiles fill left to right and wrap after initCol; in row-only mode they stack
                // down column 0. With 10 tiles in 3 columns, the tenth lands at column 0, row 3.
                foreach (Ini config in iniReader.Data)
                {
                    ucDisplay display = new ucDisplay(config, _showNames, _showTime);
                    tlpOutput.Controls.Add(display, k, j);

                    if (_addRowsOnly)
                        j += 1;
                    else
                    {
                        k += 1;
                        if (k == initCol)
                        {
                            k = 0;
                            j += 1;
                        }
                    }
                    
                }

                // Scroll bars appear only on an axis that had to be clamped to the screen.
                this.HorizontalScroll.Enabled = fullWidth;
                this.HorizontalScroll.Visible = fullWidth;
                this.VerticalScroll.Enabled = fullHeight;
                this.VerticalScroll.Visible = fullHeight;


                // The close item is wired only when the form loaded without error.
                cmsDisplay.Items[0].Click += new EventHandler(tsmiClose_Click);
            }

        }

        /// <summary>
        /// Minimizing first makes Display_FormClosing take the saving branch instead of cancelling
        /// the close.
        /// </summary>
        private void tsmiClose_Click(object sender, EventArgs e)
        {
            // Close the form, which closes the application.
            WindowState = FormWindowState.Minimized;
            Close();
        }

        private void displayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Brings back a window that Display_Move hid when it was minimized.
            if (WindowState == FormWindowState.Minimized)
            {
                this.Show();
                WindowState = FormWindowState.Normal;
            }
            Activate();
            this.Focus();
        }

        private void Display_Move(object sender, EventArgs e)
        {
            // The window shows no taskbar button, so once it is hidden the tray icon is the only
            // way back.
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
            else
            {
                // Coordinates reported while the window is minimized or maximized are not
                // recorded.
                if (WindowState == FormWindowState.Normal)
                {
                    //vzít souřadnice okna a nastavit je jako výchozí
                    lastXLocation = Location.X;
                    lastYLocation = Location.Y;
                }
                this.Show();
            }
        }

        private void Display_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close on a visible window turns into minimize plus a two-second balloon tip.
            // This handler is attached in InitializeComponent, before the tiles attach theirs, so
            // the tiles see e.Cancel already set and keep reading.
            if (WindowState != FormWindowState.Minimized && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                WindowState = FormWindowState.Minimized;
                displayIcon.ShowBalloonTip(2000, "Displej váhy", "Displej váhy byl pouze minimalizován. Displej ukončíte kliknutím pravým tlačítkem myši na ikonu váhy.",ToolTipIcon.Info);
            }
            else
                //uložit config
                try
                {
                    // Negative coordinates are stored as 0.
                    if (lastXLocation < 0)
                        lastXLocation = 0;

                    if (lastYLocation < 0)
                        lastYLocation = 0;

                    displayIni.SetValue(displaySectionName, "LocationX", lastXLocation);
                    displayIni.SetValue(displaySectionName, "LocationY", lastYLocation);
                    // Writes the whole document back to the same path it was read from.
                    displayIni.Save(displayIniFile);
                }
                catch (Exception err)
                {
                    MessageBox.Show(String.Format("Chyba při ukládání konfigurace displeje.\r\n{0}",err.Message), "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
        }

        private void Display_Activated(object sender, EventArgs e)
        {
            // Only in Normal state: the active window is opaque and sizable, while
            // Display_Deactivate makes it borderless and 80% opaque.
            if (WindowState == FormWindowState.Normal)
            {
                Opacity = 1;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            }
        }

        private void Display_Deactivate(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                Opacity = 0.8;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            }
        }

    }
}
