/*
 * Entry point that calls CommonWay.BeforeRun with the arguments, then shows the options form.
 */
using System;
using System.Windows.Forms;

namespace InternetExplorer
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            CommonWay.BeforeRun(args);
            Application.Run(new FrmInternetOptions());
        }
    }
}
