/*
 * Tracks the current wizard step as an integer and moves the inner grid to the matching visual
 * state.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for StepPanel.xaml
    /// </summary>
    public partial class StepPanel : UserControl
    {
        /// <summary>
        /// Starts at 1; the callback fires only when the value changes, so code does not apply the
        /// Step1 state until Step returns to 1 from another value.
        /// </summary>
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(int), typeof(StepPanel), new FrameworkPropertyMetadata(1, OnStepChanged));

        public int Step
        {
            get { return (int)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }
        
        private static void OnStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StepPanel sp = (StepPanel)d;
            // Only 1 to 4 have cases; any other value leaves the grid in its previous visual
            // state.
            switch ((int)e.NewValue)
            {
                case 1:
                    VisualStateManager.GoToElementState(sp.grid, "Step1", true);
                    break;
                case 2:
                    VisualStateManager.GoToElementState(sp.grid, "Step2", true);
                    break;
                case 3:
                    VisualStateManager.GoToElementState(sp.grid, "Step3", true);
                    break;
                case 4:
                    VisualStateManager.GoToElementState(sp.grid, "Step4", true);
                    break;
            }
        }

        public StepPanel()
        {
            InitializeComponent();
        }
    }
}
