/*
 * Shows the reading of one scale for one client configuration. The constructor picks the source
 * from Client.Medium: UdpMulticast listens for datagrams, while Server, File and Database are
 * polled by a timer. Every reading passes through InvokeDisplayMessage, which moves the call to
 * the UI thread, and then into DisplayMessage. DisplayMessage updates the labels, colors and
 * public state, and hands stable values to FileOutput. The source is stopped only when the parent
 * form's close goes through uncancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NetWiCoLib;

namespace NetWiCoDisplay
{
    public partial class ucDisplay : UserControl
    {
        /// <summary>
        /// Latest numeric reading, stable or not; reset to 0 after an error or non-numeric text.
        /// </summary>
        public int DisplayValue = 0;
        /// <summary>
        /// The latest stable reading.
        /// </summary>
        public int StandStillValue = 0;
        /// <summary>
        /// Both flags are rewritten by every DisplayMessage call.
        /// </summary>
        public bool IsStandStill = false;
        public bool IsError = false;

        private FileOutput fileOutput = null;

        private NetWiCoUDPClient serverClient = new NetWiCoUDPClient();
        private TinyUDPClient multicastClient = new TinyUDPClient();

        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private Ini _config;
        private bool _showNames;
        private bool _showTime;
        /// <summary>
        /// Lower bound for the database history query; it advances to the newest timestamp
        /// returned.
        /// </summary>
        private DateTime lastReadHistoryTime = DateTime.MinValue;

        private const int MAX_WEIGHT = 60000;

        public ucDisplay(Ini configData, bool showNames, bool showTime)
        {
            _config = configData;
            _showNames = showNames;
            _showTime = showTime;

            // The interval is in milliseconds, as the Windows Forms timer expects.
            timer.Interval = _config.Client.Interval;



            //File
            fileOutput = new FileOutput(_config.Output.ValuesInFileCount, _config.Output.ValuesInFileIndex);
            fileOutput.FileName = _config.Output.File;
            // File writing is on only when a file name is configured, and is turned off again
            // below when the source itself is a file.
            fileOutput.FileSend = (_config.Output.File.Length > 0);

            if (fileOutput.FileSend)
            {
                fileOutput.FileSend = (_config.Client.Medium != Medium.File);

                // An empty pattern leaves dateFormatInfo null.
                if (_config.Output.FullDateTimePattern != String.Empty)
                {
                    fileOutput.dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
                    fileOutput.dateFormatInfo.FullDateTimePattern = _config.Output.FullDateTimePattern;
                }
                else
                    fileOutput.dateFormatInfo = null;

                fileOutput.Reset();
            }


            serverClient.SecondsBeforeExpiration = 5;
            serverClient.ServerIpAddressString = _config.Network.ServerIpAddress;
            serverClient.ServerUdpPort = _config.Network.ServerUdpPort;
            serverClient.UdpNumberOfRetriesBeforeErr = 1;

            multicastClient.ClientPort = _config.Network.MulticastUdpPort;
            multicastClient.JoinMulticast = _config.Network.MulticastIpAddress;

            // Only one source runs per tile: the multicast listener or the polling timer.
            if (_config.Client.Medium == Medium.UdpMulticast)
            {
                try
                {
                    multicastClient.Start();
                    // The handler is attached after Start, so a failed Start leaves the tile with
                    // no source, still showing the designer's "---".
                    multicastClient.AfterReceive+=new EventHandler(client_AfterReceive);
                }
                catch (Exception err)
            {
                    MessageBox.Show(err.Message, String.Format("Chyba při naslouchání síťovému multicastu {0}:{1}", _config.Network.MulticastIpAddress, _config.Network.MulticastUdpPort), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                timer.Tick += new EventHandler(timer_Tick);
                timer.Enabled = true;
            }

            





            // The configuration and clients are set up before the labels exist; a multicast
            // datagram touches them only once the handle exists, so that order is harmless.
            InitializeComponent();
        }

        /// <summary>
        /// ParentForm must exist when the control is created; the form is not known in the
        /// constructor.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            //close handler
            this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
        }

        void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Display's own handler runs first and cancels user closes, so a tile that is only
            // minimized keeps its source running.
            if (!e.Cancel)
            {
                if (_config.Client.Medium == Medium.UdpMulticast)
                {
                    multicastClient.Stop();
                    multicastClient.AfterReceive -= new EventHandler(client_AfterReceive);
                }
                else
                {
                    timer.Stop();
                    timer.Tick -= new EventHandler(timer_Tick);
                }

                // File output is reset when the form really closes.
                if (fileOutput.FileSend)
                    fileOutput.Reset();
            }
        }

        private delegate void _DisplayMessage(string display, bool standStill, bool isErr, bool isComErr, string netName);
        /// <summary>
        /// Sets the name and time labels according to the flags, then colors the value by its state
        /// and updates the public fields.
        /// </summary>
        private void DisplayMessage(string display, bool standStill, bool isErr, bool isComErr, string netName)
        {
            IsStandStill = standStill;
            IsError = isComErr || isErr;
            Int32 value = default(Int32);

            if (_showNames)
            {
                // A configured NetName takes priority over the name carried with the data.
                if (_config.Network.NetName.Length > 0)
                    lblNetName.Text = _config.Network.NetName;
                else
                    lblNetName.Text = netName;
            }
            else
                lblNetName.Visible = false;


            lblDisplay.Text = display;
            if (_showTime)
                lblTime.Text = DateTime.Now.ToString("HH:mm:ss");
            else
                lblTime.Visible = false;


            // Text that fails to parse, such as "---" or "Err", turns the value red and zeroes all
            // three values.
            if (!IsError && Int32.TryParse(display, out value))
            {
                // With "1250" and standStill true, the value is black, StandStillValue becomes
                // 1250 and is passed to the file. When not stable it is dark green and
                // StandStillValue keeps its earlier value.
                if (IsStandStill)
                {
                    fileOutput.SetLastValue(value);

                    StandStillValue= value;
                    lblDisplay.ForeColor = Color.Black;
                }
                else
                    lblDisplay.ForeColor = Color.DarkGreen;

                DisplayValue = value;
                IsError = false;
            }
            else
            {
                lblDisplay.ForeColor = Color.Red;
                IsError = true;

                IsStandStill = false;
                DisplayValue = 0;
                StandStillValue = 0;
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until DisplayMessage has run on the UI thread.
        /// </summary>
        private void InvokeDisplayMessage(string displayValue, bool standStill, bool isErr, bool isComErr, string netName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _DisplayMessage(DisplayMessage), new object[] { displayValue, standStill, isErr, isComErr, netName });
            }
            else
            {
                DisplayMessage(displayValue, standStill, isErr, isComErr, netName);
            }
        }

        /// <summary>
        /// handler pro časovač pro čtení
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, EventArgs e)
        {
            Int32[] val = null;
            DateTime[] timeVal = null;

            Int32 i;

            // Each case ends in exactly one DisplayMessage call, except Database, which makes one
            // call per returned value.
            switch (_config.Client.Medium)
            {
                case Medium.Server:
                    NetWiCoUDPClient.WeightData weightData;
                    if (serverClient.TryGetValue(_config.Network.NetId, out weightData))
                    {
                        if (weightData.IsComErr)
                            InvokeDisplayMessage("---", true, false, true, weightData.NetName);
                        else
                            InvokeDisplayMessage(weightData.DisplayValue.ToString(), weightData.IsStandStill, false, false, weightData.NetName);
                    }
                    else
                        InvokeDisplayMessage("Err", true, true, false, "");
                    break;

                case Medium.File:
                    // The configured index must fall inside the returned array, or the tile shows
                    // "Err".
                    if (fileOutput.GetLastValues(out val) && (val.Length > _config.Output.ValuesInFileIndex))
                    {
                        InvokeDisplayMessage(val[_config.Output.ValuesInFileIndex].ToString(), true, false, false, "");
                    }
                    else
                        InvokeDisplayMessage("Err", true, true, false, "");
                    break;

                case Medium.Database:
                    if (serverClient.TryGetHistoryFrom(_config.Network.NetId, out val, out timeVal,lastReadHistoryTime))
                    {
                        // Values are shown in turn, so the last one returned is what stays on
                        // screen.
                        for (i = 0; i < val.Length; i++)
                            InvokeDisplayMessage(val[i].ToString(), true, false, false, "");

                        // The next query starts at the newest returned timestamp.
                        if (timeVal.Length > 0)
                            lastReadHistoryTime = timeVal[timeVal.Length - 1];
                    }
                    else
                        InvokeDisplayMessage("Err", true, true, false, "");
                    break;
            }
        }

        private void client_AfterReceive(object sender, EventArgs e)
        {
            // A datagram that arrives before the window exists is dropped: without a handle there
            // is nothing to marshal to, and the labels may not exist yet.
            if (IsHandleCreated)
                InvokeDisplayMessage(multicastClient.Message, true, false, false,"");
        }

        private void ucDisplay_Load(object sender, EventArgs e)
        {
        }
    }
}
