/*
 * Runs a wizard window that connects an accounting system and then walks through its configuration
 * steps, ending by saving the chosen workflow and mapping settings. CurrentStep, from 0 to 6, is
 * the one piece of state that picks the visual state, the window height and the captions of the
 * two footer buttons, which move it forward or back. Moving forward fires the StepNDone events so
 * the step pages can validate their input. The last step copies the page values into
 * SelectedController.ConfigurationSettings and stores them through AccountingSystemRepository.
 * Changes to the selection or to a list item's status rerun the checks that show or hide the sync,
 * clear and help buttons, and a static Me reference lets the static property callback reach the
 * window.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Linq;
using Models.Enum;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Window heights. The connection height is applied at step 0. The config height is applied
        /// on entering step 1 and then kept, because steps 2 to 6 do not change Height.
        /// </summary>
        private const double CONNECTION_HEIGHT = 365;
        private const double CONFIG_HEIGHT = 565;

        /// <summary>
        /// Set in the constructor to the most recently built window. The static callback and the
        /// static CheckSync, CheckClear and CheckHelp reach the window's buttons and state through
        /// it.
        /// </summary>
        public static MainWindow Me;

        /// <summary>
        /// Typed QuickBooks controller created by SetControllers. LoadConnections uses it to test
        /// the saved connection, and selecting the QuickBooks index assigns it to
        /// SelectedController.
        /// </summary>
        public static POPsAPI.Pipe.AccountingSystem.Controllers.BaseController<Models.IntegrationAccSystem.SettingsModels.LocalConnectionSettings> QuickBooksController;

        /// <summary>
        /// Each step event is invoked directly when Next is pressed on its step. As a multicast
        /// Func&lt;bool&gt;, it returns the last subscriber's result, and true lets the wizard
        /// advance.
        /// </summary>
        public event Func<bool> Step1Done;
        public event Func<bool> Step2Done;
        public event Func<bool> Step3Done;
        public event Func<bool> Step4Done;
        /// <summary>
        /// Raised by LoadAllConfig only when it is called for a configure request, after the setup
        /// data is loaded and before LoadData fills the pages.
        /// </summary>
        public event Action ConfigureRequest;

        /// <summary>
        /// Controller that the sync, help, clear, save and load code all act on. It starts as the
        /// QuickBooks controller and is reassigned by the selection callback.
        /// </summary>
        public POPsAPI.Pipe.AccountingSystem.Controllers.BaseController SelectedController { get; private set; }

        /// <summary>
        /// Result of the controller's GetSetupData, replaced on every LoadAllConfig call, including
        /// refreshes.
        /// </summary>
        public List<object> CurrectSetupData { get; set; }

        /// <summary>
        /// InitializeComponent must run before CurrentStep is set, because the setter touches grid
        /// and the buttons. SetControllers must run before window_Loaded calls LoadConnections,
        /// which reads QuickBooksController.
        /// </summary>
        public MainWindow()
        {
            Me = this;
            InitializeComponent();
            CurrentStep = 0;
            SetControllers();
            connectionPage.ForceShowConnectionOptions += ConnectionPage_ForceShowConnectionOptions;
            connectionPage.ListItemStatusChanged += ConnectionPage_ListItemStatusChanged;
        }

        /// <summary>
        /// The default of -1 means nothing is selected. WPF does not call the change callback for
        /// the default, so the button checks first run on a real selection.
        /// </summary>
        public static readonly DependencyProperty SelectedAccountingIndexProperty =
            DependencyProperty.Register(nameof(SelectedAccountingIndex), typeof(int), typeof(MainWindow),
            new FrameworkPropertyMetadata(-1, OnSystemSelectedChanged)); //default: -1; 

        public int SelectedAccountingIndex
        {
            get { return (int)GetValue(SelectedAccountingIndexProperty); }
            set { SetValue(SelectedAccountingIndexProperty, value); }
        }

        /// <summary>
        /// Static callback, so it works through Me. Only the QuickBooks value reassigns
        /// SelectedController; any other index leaves the previous controller in place.
        /// </summary>
        private static void OnSystemSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            if(e.NewValue != null)
            {
                switch (e.NewValue as int?)
                {
                    case (int)AccountingSystemEnum.QuickBooks:
                        Me.SelectedController = QuickBooksController;
                        break;
                }
            }

            // Any index of 0 or more reruns all three button checks. For example, choosing index 0
            // while on step 0 can reveal Sync if that system is connected and has saved config
            // settings.
            if ((int)e.NewValue > -1) 
            {
                CheckSync((int)e.NewValue);
                CheckClear((int)e.NewValue);
                CheckHelp((int)e.NewValue);
            }
        }

        int _currentStep;
        /// <summary>
        /// Setting the step does all the page switching. Steps 0 and 1 change the outer grid state
        /// and the height, and steps 1 to 6 change the state of configPage.border. Values outside 0
        /// to 6 are stored but change nothing on screen.
        /// </summary>
        public int CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                switch (_currentStep)
                {
                    case 0:
                        VisualStateManager.GoToElementState(grid, "Connect_Page", true);
                        this.Height = CONNECTION_HEIGHT;

                        btnConfigure.Content = "Configure >";
                        break;

                    case 1:
                        VisualStateManager.GoToElementState(grid, "Config_Page", true);
                        VisualStateManager.GoToElementState(configPage.border, "EmptyState", true);
                        this.Height = CONFIG_HEIGHT;

                        btnConfigure.Content = "Next";
                        btnConnections.Content = "Connections";
                        break;

                    case 2:
                        VisualStateManager.GoToElementState(configPage.border, "Step1", true);

                        btnConfigure.Content = "Next";
                        btnConnections.Content = "Back";
                        break;

                    case 3:
                        VisualStateManager.GoToElementState(configPage.border, "Step2", true);

                        btnConfigure.Content = "Next";
                        btnConnections.Content = "Back";
                        break;

                    case 4:
                        VisualStateManager.GoToElementState(configPage.border, "Step3", true);

                        btnConfigure.Content = "Next";
                        btnConnections.Content = "Back";
                        break;

                    case 5:
                        VisualStateManager.GoToElementState(configPage.border, "Step4", true);

                        btnConfigure.Content = "Next";
                        btnConnections.Content = "Back";
                        break;

                    case 6:
                        VisualStateManager.GoToElementState(configPage.border, "FinishState", true);

                        btnConfigure.Content = "Finish";
                        btnConnections.Content = "Connections";
                        break;
                }
            }
        }

        /// <summary>
        /// The factory result is cast to the LocalConnectionSettings controller type, so the
        /// factory must return that generic type for QuickBooks, or the cast throws in the
        /// constructor.
        /// </summary>
        void SetControllers()
        {
            QuickBooksController = (POPsAPI.Pipe.AccountingSystem.Controllers.BaseController<Models.IntegrationAccSystem.SettingsModels.LocalConnectionSettings>) POPsAPI.Pipe.AccountingSystem.IntegrationFactory.GetIntegrationController(AccountingSystemEnum.QuickBooks);

            SelectedController = QuickBooksController;
        }

        /// <summary>
        /// Tests the saved connections once the window is loaded, so the status indicators on the
        /// list already exist.
        /// </summary>
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadConnections();
        }

        /// <summary>
        /// From steps 0, 1, 2 or 6 this goes straight to the connection page; from steps 3 to 5 it
        /// steps back one. Step 2 returns to 0 because a forward move from 0 skips past 1.
        /// </summary>
        private void btnConnections_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentStep <= 2 || CurrentStep == 6)
            {
                CurrentStep = 0;
                return;
            }
            CurrentStep--;
        }

        /// <summary>
        /// At step 0, a successful OnConfigureClicked raises CurrentStep twice, once inside the
        /// case and once after the switch. The step goes 0 → 1 → 2, so the setter first shows
        /// Config_Page at CONFIG_HEIGHT and then the Step1 state.
        /// </summary>
        private async void btnConfigure_Click(object sender, RoutedEventArgs e)
        {
            bool isNext = false;
            switch (CurrentStep)
            {
                case 0:
                    isNext = await OnConfigureClicked();
                    if (isNext)
                        CurrentStep++;
                    break;
                case 1:
                    isNext = OnStep0Finished();
                    break;
                case 2:
                    isNext = OnStep1Finished();
                    break;
                case 3:
                    isNext = OnStep2Finished();
                    break;
                case 4:
                    isNext = OnStep3Finished();
                    break;
                case 5:
                    isNext = OnStep4Finished();
                    break;
                case 6:
                    // Step 6 is the finish page, so its Finish button closes the whole
                    // application.
                    Application.Current.Shutdown();
                    break;
                default:
                    break;
            }
            if (isNext) CurrentStep++;
        }

        /// <summary>
        /// On the connection page, or with nothing selected, this retests the connections.
        /// Otherwise it reloads the setup data only; configureRequeset is false, so
        /// ConfigureRequest and LoadData are not run again.
        /// </summary>
        private async void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedAccountingIndex < 0 || CurrentStep == 0)
            {
                LoadConnections();
                return;
            }
            await LoadAllConfig();
        }

        /// <summary>
        /// Sync needs saved configuration for the selected system type; without it, an error is
        /// shown and the dialog is not opened.
        /// </summary>
        private void btnSync_Click(object sender, RoutedEventArgs e)
        {
            var status = POPsAPI.Repositories.AccountingSystemRepository.IsConfigured(SelectedController.SystemType);
            if (!status)
            {
                MessageBox.Show("The selected accounting system is not configured", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Compares the POS rounding setting with the decimal places the controller requires.
            // On a mismatch, for example 2 against 4, the user has to confirm with Yes before the
            // SyncPeriod dialog opens.
            if(POPsAPI.Helper.Util.GetRound() != SelectedController.DecimalFraction)
            {
                var r = MessageBox.Show($"The selected accounting system needs POPs to be set at ({SelectedController.DecimalFraction}) Decimal Places\nDo you want to continue?", "Notice", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (r != MessageBoxResult.Yes) return;
            }

            ShowMyDialog(new OptionPages.SyncPeriod());
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it passes the selected list item's logo to
        /// the ClearSystem dialog, which is shown in the in-window overlay.
        /// </summary>
        private void btnClearConnection_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedAccountingIndex > -1)
            {
                var window = new OptionPages.ClearSystem();
                window.SystemLogo = GetConnectListItem(SelectedAccountingIndex).Logo;
                ShowMyDialog(window);
            }
        }

        /// <summary>
        /// Opens the controller's HelpDoc with Process.Start when a controller is set.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            if(SelectedController != null)
            {
                Process.Start(SelectedController.HelpDoc);
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so settings are saved only after the step 4 page accepts
        /// its input. A failed save returns false and leaves the wizard on step 5.
        /// </summary>
        private bool OnStep4Finished()
        {
            return Step4Done() && SaveOrUpdateData();
        }

        private bool OnStep3Finished()
        {
            return Step3Done();
        }

        private bool OnStep2Finished()
        {
            return Step2Done();
        }

        private bool OnStep1Finished()
        {
            return Step1Done();
        }

        /// <summary>
        /// Step 1 only checks that an accounting system is selected; the connection itself was
        /// already checked when leaving step 0.
        /// </summary>
        private bool OnStep0Finished()
        {
            if (SelectedAccountingIndex == -1)
            {
                System.Windows.MessageBox.Show("Please select an accounting software", "Caution", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the selected system is connected and its setup data loaded. For a
        /// NonConnected item, it opens the connection dialog and returns false, so the user presses
        /// Configure again once connected.
        /// </summary>
        private async Task<bool> OnConfigureClicked()
        {
            // The index is cast to the enum, so -1 or any unlisted value falls through to the
            // default warning.
            switch ((AccountingSystemEnum?)SelectedAccountingIndex)
            {
                case AccountingSystemEnum.QuickBooks:
                case AccountingSystemEnum.Sage50:
                    // Reads the selected ListBoxItem's content. This assumes the selected item is
                    // a ListBoxItem wrapping a ConnectListItem, which a QuickBooks or Sage50 index
                    // implies.
                    var item = (ConnectListItem)((System.Windows.Controls.ListBoxItem)connectionPage.listBox.SelectedItem).Content;
                    if(item.ConnectionState == StateIndicatorControl.StateEnum.NonConnected)
                    {
                        await TrySetConnectionConfig();
                        return false;
                    }
                    else if(item.ConnectionState == StateIndicatorControl.StateEnum.Connecting)
                    {
                        MessageBox.Show("Please Wait...", "Wait", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    // Passing true makes LoadAllConfig raise ConfigureRequest and fill the pages
                    // through LoadData after the data arrives.
                    var result = await LoadAllConfig(true);
                    if (result) return true;
                    break;
                default:
                    System.Windows.MessageBox.Show("Please select an accounting software", "Caution", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
            return false;
        }

        /// <summary>
        /// A list item's status change can affect whether Sync is allowed, so the same three checks
        /// run for the current selection.
        /// </summary>
        private void ConnectionPage_ListItemStatusChanged(ConnectListItem item)
        {
            if (SelectedAccountingIndex > -1)
            {
                CheckSync(SelectedAccountingIndex);
                CheckClear(SelectedAccountingIndex);
                CheckHelp(SelectedAccountingIndex);
            }
        }

        /// <summary>
        /// Lets the connection page open the connection dialog directly, without going through the
        /// Configure button.
        /// </summary>
        private async void ConnectionPage_ForceShowConnectionOptions(ConnectListItem item)
        {
            await TrySetConnectionConfig();    
        }

        /// <summary>
        /// Dialogs are shown inside the window by swapping contentControl's content and switching
        /// the grid to the InputBox state, not as separate windows.
        /// </summary>
        internal void ShowMyDialog(System.Windows.Controls.UserControl dialog)
        {
            contentControl.Content = dialog;
            VisualStateManager.GoToElementState(grid, "InputBox", true);
        }

        internal void HideMyDialog()
        {
            VisualStateManager.GoToElementState(grid, "Base", true);
        }

        /// <summary>
        /// Sets loading to Visible before switching state. HideLoding only returns the grid to the
        /// Base state and does not reset this visibility.
        /// </summary>
        internal void ShowLoading()
        {
            loading.Visibility = System.Windows.Visibility.Visible;
            VisualStateManager.GoToElementState(grid, "Loading", true);
        }

        internal void HideLoding()
        {
            VisualStateManager.GoToElementState(grid, "Base", true);
        }

        /// <summary>
        /// Marks the item as Connecting while the LocalIntegrationOptions dialog is open, then
        /// awaits the dialog's completion task. True means connected, and the chosen company file
        /// is saved; false resets the item to NonConnected.
        /// </summary>
        private async Task TrySetConnectionConfig()
        {
            try
            {
                var item = (ConnectListItem)((System.Windows.Controls.ListBoxItem)connectionPage.listBox.SelectedItem).Content;

                var dialog = new Page.LocalIntegrationOptions((POPsAPI.Pipe.AccountingSystem.Controllers.BaseController<Models.IntegrationAccSystem.SettingsModels.LocalConnectionSettings>)SelectedController);
                ShowMyDialog(dialog);
                item.ConnectionState = StateIndicatorControl.StateEnum.Connecting;
                var result = await dialog.WaitAsync.Task;
                if (result)
                {
                    item.ConnectionState = StateIndicatorControl.StateEnum.Connected;
                    // A null company file is stored as an empty string.
                    SaveLocalConnectionSettings(dialog.CompanyFile ?? "");
                }
                else
                    item.ConnectionState = StateIndicatorControl.StateEnum.NonConnected;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Only QuickBooks is tested, and only when a data path was saved earlier. With no saved
        /// path, the item keeps its current state.
        /// </summary>
        private async void LoadConnections()
        {
            try
            {
                if (QuickBooksController.ConnectionSettings?.DataPath != null)
                {
                    GetConnectListItem((int)AccountingSystemEnum.QuickBooks).ConnectionState = StateIndicatorControl.StateEnum.Connecting;
                    // TestConnection runs on a pool thread so the UI keeps responding. Any
                    // exception it throws comes back through the await into the catch below.
                    await Task.Run(() =>
                    {
                        QuickBooksController.TestConnection();
                    });
                    GetConnectListItem((int)AccountingSystemEnum.QuickBooks).ConnectionState = StateIndicatorControl.StateEnum.Connected;
                    GetConnectListItem((int)AccountingSystemEnum.QuickBooks).LastSync(POPsAPI.Repositories.AccountingSystemRepository.GetLastSync(QuickBooksController.SystemType));
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // After a failed test, the QuickBooks item is set to NonConnected so the user can
                // connect again.
                GetConnectListItem((int)AccountingSystemEnum.QuickBooks).ConnectionState = StateIndicatorControl.StateEnum.NonConnected;
            }
        }

        /// <summary>
        /// Shows the login window modally. Success is judged only by whether App.LoggedEmployee was
        /// set afterwards, not by the dialog's result.
        /// </summary>
        public bool CheckLogin()
        {
            var login = new Windows.LoginWindow();
            login.ShowDialog();
            if (App.LoggedEmployee != null)
            { return true; }
            return false;
        }

        /// <summary>
        /// The index is used both as an AccountingSystemEnum value and as a list position, so the
        /// list items must follow the enum's numeric order. A cast error occurs if the item is not
        /// a ListBoxItem holding a ConnectListItem.
        /// </summary>
        public ConnectListItem GetConnectListItem(int index)
        {
            var item = (System.Windows.Controls.ListBoxItem)connectionPage.listBox.Items[index];
            return (ConnectListItem)item.Content;
        }

        /// <summary>
        /// Writes the data path into the controller's in-memory settings first and then stores them
        /// for its system type. Any error is shown, not rethrown.
        /// </summary>
        private void SaveLocalConnectionSettings(string datPath)
        {
            try
            {
                var svc = (POPsAPI.Pipe.AccountingSystem.Controllers.BaseController<Models.IntegrationAccSystem.SettingsModels.LocalConnectionSettings>)SelectedController;
                svc.ConnectionSettings.DataPath = datPath;
                POPsAPI.Repositories.AccountingSystemRepository.SetConnectionSettings(svc.SystemType, svc.ConnectionSettings);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sync is shown only on the connection page, with a selection, a Connected item and saved
        /// config settings for the selected controller. Every other case hides it.
        /// </summary>
        static void CheckSync(int idx)
        {
            var window = Me;
            var item = window.GetConnectListItem(idx);
            var isVisible = false;
            if (window.CurrentStep == 0 && window.SelectedAccountingIndex > -1 && item.ConnectionState == StateIndicatorControl.StateEnum.Connected
                && POPsAPI.Repositories.AccountingSystemRepository.GetConfigSettings(window.SelectedController.SystemType) != null)
            {
                window.btnSync.Visibility = System.Windows.Visibility.Visible;
                isVisible = true;
            }
            if (!isVisible)
                window.btnSync.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Clear is shown for any index of 0 or more; its connection state is not checked.
        /// </summary>
        static void CheckClear(int idx)
        {
            var window = Me;
            if (idx > -1)
                window.btnClearConnection.Visibility = System.Windows.Visibility.Visible;
            else
                window.btnClearConnection.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Help follows the same rule as Clear, visible for any selection.
        /// </summary>
        static void CheckHelp(int idx)
        {
            var window = Me;
            if (idx > -1)
                window.btnHelp.Visibility = System.Windows.Visibility.Visible;
            else
                window.btnHelp.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The loading overlay covers the whole load. The finally block returns the grid to Base on
        /// success or failure, and any error is shown and reported as false.
        /// </summary>
        internal async Task<bool> LoadAllConfig(bool configureRequeset = false)
        {
            try
            {
                ShowLoading();
                // GetSetupData runs on a pool thread, and its result is cast to List<object>, so a
                // different return type throws into the catch.
                CurrectSetupData = await Task.Run(() => (List<object>)SelectedController.GetSetupData());
                if (configureRequeset)
                {
                    // ConfigureRequest is invoked directly; if it has no subscriber, the resulting
                    // exception lands in the catch and the method returns false.
                    ConfigureRequest();
                    LoadData();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                HideLoding();
            }
        }

        /// <summary>
        /// Copies the controller's saved configuration onto the workflow, mapping and schedule
        /// pages. Any exception is reduced to one generic message box.
        /// </summary>
        void LoadData()
        {
            try
            {
                configPage.workflowPage.saleWorkflow.State = Me.SelectedController.ConfigurationSettings.InvoiceConfig.DoInsertInvoice;
                configPage.workflowPage.hwWorkflow.State = Me.SelectedController.ConfigurationSettings.HouseAccountConfig.DoInsertHouseAccountPayment;
                configPage.workflowPage.InvoiceEvents = Me.SelectedController.ConfigurationSettings.InvoiceConfig.Events;

                //load charge mapping
                configPage.mappingObjPage.tax1Row.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "TAX 1").FirstOrDefault().Value;
                // Charge rows are matched by fixed key strings, which must equal the keys
                // SaveOrUpdateData writes. SingleOrDefault throws if a key appears twice, ending
                // the load in the catch.
                configPage.mappingObjPage.tax2Row.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "TAX 2").SingleOrDefault().Value;
                configPage.mappingObjPage.tax3Row.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "TAX 3").SingleOrDefault().Value;
                configPage.mappingObjPage.surchargeTaxRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Surcharge Tax").SingleOrDefault().Value;
                configPage.mappingObjPage.delChargeTaxRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Delivery Charge Tax").SingleOrDefault().Value;
                configPage.mappingObjPage.surchargeRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Surcharge").SingleOrDefault().Value;
                configPage.mappingObjPage.gratuityRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Gratuity").SingleOrDefault().Value;
                configPage.mappingObjPage.deliveryChargeRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Delivery Charge").SingleOrDefault().Value;
                configPage.mappingObjPage.tableChargeRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Table Charge").SingleOrDefault().Value;
                configPage.mappingObjPage.discountRow.SelectedValue = Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Where(o => o.Key == "Discount").SingleOrDefault().Value;
                //load payment method mapping configuration
                foreach (var pair in Me.SelectedController.ConfigurationSettings.MappingConfig.PaymentsMethod)
                {
                    // Payment-method rows are found by comparing each MappingRowItem's Tag text to
                    // the saved key. Saved keys with no matching row are skipped.
                    var itemObj = configPage.mappingObjPage.paymentMethodGrid.Children.OfType<MappingRowItem>().Where(o => o.Tag.ToString() == pair.Key)
                        .SingleOrDefault();
                    if (itemObj != null)
                    {
                        itemObj.SelectedValue = pair.Value;
                    }
                }

                // The schedule always shows Instant, matching the sync type SaveOrUpdateData
                // stores.
                configPage.schedualPage.rdInstant.IsChecked = true;
            }
            catch (Exception)
            {
                MessageBox.Show("Data Process Error");
            }
        }

        /// <summary>
        /// Rebuilds the configuration from the pages and then persists it. InvoiceConfig,
        /// MappingConfig, ItemsConfig and SyncConfig are replaced with new objects, so only the
        /// values set here survive. HouseAccountConfig is kept and only its flag is updated.
        /// </summary>
        internal bool SaveOrUpdateData()
        {
            try
            {
                //Save Basic Configuration
                Me.SelectedController.ConfigurationSettings.InvoiceConfig = new Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration();
                // InvoiceConfig is replaced on the line above, so these fields must be set after
                // that replacement.
                Me.SelectedController.ConfigurationSettings.InvoiceConfig.DoInsertInvoice = configPage.workflowPage.saleWorkflow.State;
                Me.SelectedController.ConfigurationSettings.HouseAccountConfig.DoInsertHouseAccountPayment = configPage.workflowPage.hwWorkflow.State;
                Me.SelectedController.ConfigurationSettings.InvoiceConfig.Events = configPage.workflowPage.InvoiceEvents;
                Me.SelectedController.ConfigurationSettings.MappingConfig = new Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.MappingConfiguration();
                //Save Charges Configuration
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("TAX 1", configPage.mappingObjPage.tax1Row.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("TAX 2", configPage.mappingObjPage.tax2Row.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("TAX 3", configPage.mappingObjPage.tax3Row.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Surcharge Tax", configPage.mappingObjPage.surchargeTaxRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Delivery Charge Tax", configPage.mappingObjPage.delChargeTaxRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Surcharge", configPage.mappingObjPage.surchargeRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Gratuity", configPage.mappingObjPage.gratuityRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Delivery Charge", configPage.mappingObjPage.deliveryChargeRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Table Charge", configPage.mappingObjPage.tableChargeRow.SelectedValue?.ToString()));
                Me.SelectedController.ConfigurationSettings.MappingConfig.ChargesMap.Add(
                    new Models.KeyValue<string, string>("Discount", configPage.mappingObjPage.discountRow.SelectedValue?.ToString()));
                //Save Payment Method Configuration
                foreach (var obj in configPage.mappingObjPage.paymentMethodGrid.Children.OfType<MappingRowItem>())
                {
                    // A payment method is stored only when both the selected value and the row's
                    // Tag are non-blank, so unmapped methods leave no entry.
                    if (!String.IsNullOrWhiteSpace(obj.SelectedValue))
                    {
                        if (!String.IsNullOrWhiteSpace(obj.Tag?.ToString()))
                        {
                            Me.SelectedController.ConfigurationSettings.MappingConfig.PaymentsMethod.Add(
                                new Models.KeyValue<string, string>(obj.Tag.ToString(), obj.SelectedValue));
                        }
                    }
                }
                Me.SelectedController.ConfigurationSettings.ItemsConfig = new Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.ItemsConfiguration();
                Me.SelectedController.ConfigurationSettings.SyncConfig = new Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.SyncConfiguration();
                // Sync type is always set to Instant here, with a fresh ItemsConfig beside it.
                Me.SelectedController.ConfigurationSettings.SyncConfig.SyncType = Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.SyncConfiguration.SyncTypeEnum.Instant;
                // Settings are stored first, then the system type is assigned to the local POS id.
                // A failure in either shows an error and returns false.
                POPsAPI.Repositories.AccountingSystemRepository.SetConfigSettings(Me.SelectedController.SystemType, Me.SelectedController.ConfigurationSettings);
                POPsAPI.Repositories.AccountingSystemRepository.AssignToPosID(Me.SelectedController.SystemType, ZENMETOR.Util.clsUtil.getposid());

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
    }
}
