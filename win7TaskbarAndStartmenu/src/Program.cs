/*
 * Fills ProgValue's static fields first, since the dialog reads them when it loads.
 */
using System;
using System.Windows.Forms;

namespace win7TaskbarAndStartmenu
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ProgValue.SetValue();
            Application.Run(new FrmTaskbarAndStartMenu());
        }
    }
}
