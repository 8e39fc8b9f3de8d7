/*
 * Subscribes to the main window's Step4Done, if that window exists, with a handler that always
 * returns true, so this page never blocks that step.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for SchedualPage.xaml
    /// </summary>
    public partial class SchedualPage : UserControl
    {
        public SchedualPage()
        {
            InitializeComponent();
            if (MainWindow.Me != null)
            {
                MainWindow.Me.Step4Done += Me_Step4Done;
            }
        }

        private bool Me_Step4Done()
        {
            return true;
        }
    }
}
