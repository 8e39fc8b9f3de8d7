/*
 * Hosts a user control whose code-behind only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for EmptyPage.xaml
    /// </summary>
    public partial class EmptyPage : System.Windows.Controls.UserControl
    {
        public EmptyPage()
        {
            InitializeComponent();
        }
    }
}
