using System;
using System.Windows.Forms;

/// <summary>
/// The start of the program: the main window with the command line's options.
/// </summary>
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Application.Run(new frmMain(args));
    }
}
