/*
 * Runs a Test3DViewer form as the application's main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Test3DViewer_Net
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Test3DViewer());
        }
    }
}
