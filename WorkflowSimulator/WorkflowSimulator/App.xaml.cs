/*
 * Turns on Windows Forms visual styles when the WPF application object is created.
 */
using System.Windows;

namespace WorkflowSimulator
{
    public partial class App : System.Windows.Application
    {
        public App()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }
    }
}
