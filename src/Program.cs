using System;
using System.Windows.Forms;
using System.Threading;
using NetWiCoLib;


namespace NetWiCoDisplay
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A named mutex allows only one display per session; GC.KeepAlive at the end keeps it
            // alive while the program runs.
            Mutex mutex = new Mutex(true, "NetWiCoDisplayInstance", out bool isCreatedNew);
            if (!isCreatedNew)
            {
                MessageBox.Show("Displej váhy je již jednou spuštěn. Není možné spustit displej dvakrát.", "NetWiCo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);


            // Error is set when configuration loading failed; the message boxes have already been
            // shown by then.
            Display display = new Display(false);
            if (!display.Error)
                Application.Run(display);
            GC.KeepAlive(mutex);
        }
    }
}
