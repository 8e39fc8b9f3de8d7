using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for ConfigPage.xaml: the wizard's pages, switched by the states of
    /// border.
    /// </summary>
    public partial class ConfigPage : UserControl
    {
        public ConfigPage()
        {
            InitializeComponent();
            if (MainWindow.Me != null)
                MainWindow.Me.Step3Done += Me_Step3Done;
        }

        /// <summary>
        /// Step 3 has nothing to fill in, so it never holds the wizard back.
        /// </summary>
        private bool Me_Step3Done()
        {
            return true;
        }
    }
}
