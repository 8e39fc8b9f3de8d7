using System.Windows;

namespace DataTransferTool.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
            txtCode.Focus();
        }

        /// <summary>
        /// A matching employee is kept in App.LoggedEmployee and the dialog closes; otherwise the
        /// dialog stays open.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            var employee = POPsAPI.Repositories.EmployeeRepository.Login(txtCode.Text, txtPassword.Password);
            if (employee == null)
            {
                MessageBox.Show("Wrong employee code or password", "Login", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            App.LoggedEmployee = employee;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
