/*
 * Builds and runs one accounting sync batch for the From–To range in a WPF window. When the window
 * loads, a background task queries sales and house-account payments and drops those the accounting
 * log already records as done. It sorts the rest into insert, void, refund, change-payment and
 * payment lists and adds one grid row per entry. Start maps each selected, unfinished row back to
 * its source object in GridMapping and pushes the rows through the selected controller one at a
 * time on a pool thread, in a fixed order, marking each row and advancing the progress bar. Stop
 * cancels by token, and per-row progress arrives through the controller's ProgressChanged event.
 */
using DataTransferTool.Exceptions;
using Models;
using Models.Enum;
using Models.IntegrationAccSystem.DataModels.Other;
using Models.IntegrationAccSystem.Enum;
using Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings;
using POPsAPI;
using POPsAPI.CSharp;
using POPsAPI.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataTransferTool.ConfigModels;
using DataTransferTool.ConfigModels.IntegrationConfigurationModels.IIntegrationControllerBase;
using Models.IntegrationAccSystem.DataModels;

namespace DataTransferTool.Windows
{
	public partial class SyncDataLoading : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Rows bound to the grid; each add goes through Dispatcher.Invoke, since a bound
		/// collection must change on the UI thread while the loaders run on a pool thread.
		/// </summary>
		public ObservableCollection<SyncModelInsertion> SyncData { get; set; } = new ObservableCollection<SyncModelInsertion>();

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged( [CallerMemberName] string propertyName = "" )
		{
			this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		/// <summary>
		/// The counters are computed on each read; SyncData changes do not raise their change
		/// events, so TotalObjects is notified after loading and the other two from SetValue after
		/// each item.
		/// </summary>
		public int TotalObjects => SyncData.Count;
		public int TotalInserted => SyncData.Count( o => o.Status == AccountSystemLogStatusEnum.Complete );
		public int TotalFailed => SyncData.Count( o => o.Status == AccountSystemLogStatusEnum.Failed );

		public DateTime From { get; set; }
		public DateTime To { get; set; }

		/// <summary>
		/// Maps each row chosen for the current run to the SaleIDAccounting or HAPaymentID it came
		/// from; InsertProcess casts the value back by operation. Filled by CalcTotalToInsertCount
		/// and cleared by InititalState, which matters since Dictionary.Add throws on a key already
		/// present.
		/// </summary>
		Dictionary<SyncModelInsertion, object> GridMapping = new Dictionary<SyncModelInsertion, object>();
		public CancellationTokenSource CancelSource = new CancellationTokenSource();
		/// <summary>
		/// _flag completes when the grid has loaded, and RunCode waits on it before any run;
		/// _running admits one run at a time.
		/// </summary>
		TaskCompletionSource<bool> _flag = new TaskCompletionSource<bool>();
		SemaphoreSlim _running = new SemaphoreSlim( 1 );
		private List<HAPaymentID> paymentToInsert = new List<HAPaymentID>();
		/// <summary>
		/// Collects per-item errors for one run; recreated by every Start and shown as a dialog at
		/// the end when it holds errors.
		/// </summary>
		private InsertItemStatus errorList;

		public SyncDataLoading( DateTime from, DateTime to )
		{
			this.InitializeComponent();

			this.Loaded += this.SyncDataLoading_Loaded;
			this.From = from;
			this.To = to;

			// Row progress reported by the controller while it processes items reaches the grid
			// through this handler; it is detached once the window closes.
			MainWindow.Me.SelectedController.ProgressChanged += this.SelectedController_ProgressChanged;
			this.Closed += ( s, e ) => MainWindow.Me.SelectedController.ProgressChanged -= this.SelectedController_ProgressChanged;
			// Called after InitializeComponent because it sets the named controls.
			this.InititalState();
		}

		private void SyncDataLoading_Loaded( object sender, RoutedEventArgs e )
		{
			// Queries run on a pool thread so the window shows while they load; the loaders
			// marshal grid updates themselves.
			Task.Run( () =>
			{
				if ( MainWindow.Me.SelectedController.ConfigurationSettings.InvoiceConfig.DoInsertInvoice )
					this.TryAddChecks();

				if ( MainWindow.Me.SelectedController.ConfigurationSettings.HouseAccountConfig.DoInsertHouseAccountPayment )
					this.TryAddHouseAccountPayments();

				// When neither loader found anything left to sync, the window closes itself; a
				// config flag that is off leaves its lists empty, so that case closes too.
				if ( this.salesToInsert.Count == 0 && this.salesToVoid.Count == 0 && this.salesToRefund.Count == 0 && this.salesToChangePaymentsMethod.Count == 0 && this.paymentToInsert.Count == 0 )
				{
					this.Dispatcher.Invoke( () => Close( ) );
					MessageBox.Show( "All invoices has been synced already", "Info", MessageBoxButton.OK, MessageBoxImage.Information );
				}
			} );
		}

		private void TryAddHouseAccountPayments()
		{
			this.paymentToInsert = new List<HAPaymentID>();
			// Log rows for payments already sent in the range; each is matched by LocalPaymentID
			// against the payment's HDATE, HNO and Sno joined as one string.
			DataTable doneCheck = AccountingSystemLogRepository.GetPaymentIDOfDonePayments( this.From, this.To );
			HAPaymentID[] allcheck = HouseAccountRepository.GetPaymentRange( this.From, this.To );

			for ( int i = 0; i < allcheck.Length; i++ )
			{
				HAPaymentID payment = allcheck[ i ];
				IEnumerable<DataRow> rowToUpdate = doneCheck.Rows.OfType<DataRow>().Where( o => o[ "LocalPaymentID" ]?.ToString() == payment.HDATE + payment.HNO + payment.Sno );

				// A payment is queued when it has no log row, or when any matching row's last sync
				// time is earlier than its RegDate. With rows synced at T1 and T2 and RegDate
				// between them, the T1 row alone queues it again; TryAddChecks instead compares
				// only against the latest row.
				if ( rowToUpdate.Count( ) == 0 || rowToUpdate.Any( o => DateTime.Parse( o[ "LastCUSTOMER_AC_REGDATE" ]?.ToString( ) ) < payment.RegDate ) )
				{
					this.paymentToInsert.Add( payment );
				}
			}

			this.AddInvoicesToLoading( this.paymentToInsert, AccountSystemLogOperationEnum.HA_Payment );
			this.NotifyPropertyChanged( "TotalObjects" );
		}

		private void TryAddChecks()
		{
			List<SaleIDAccounting> checksToAdd = new List<SaleIDAccounting>( );
			List<SaleID> checks = new List<SaleID>( );

			// Normal sales are always gathered; voided, refunded and payment-changed ones only for
			// events enabled in the invoice configuration.
			checks.AddRange( SalesRepository.GetCheckLinkBetween( this.From, this.To, SaleStatusEnum.Normal ) );

			if ( MainWindow.Me.SelectedController.ConfigurationSettings.InvoiceConfig.Events.Contains( InvoicesConfiguration.InvoiceEvents.Void ) )
			{
				checks.AddRange( SalesRepository.GetCheckLinkBetween( this.From, this.To, SaleStatusEnum.Voided ) );
			}

			if ( MainWindow.Me.SelectedController.ConfigurationSettings.InvoiceConfig.Events.Contains( InvoicesConfiguration.InvoiceEvents.Refund ) )
			{
				checks.AddRange( SalesRepository.GetCheckLinkBetween( this.From, this.To, SaleStatusEnum.Refund ) );
			}

			if ( MainWindow.Me.SelectedController.ConfigurationSettings.InvoiceConfig.Events.Contains( InvoicesConfiguration.InvoiceEvents.ChangePaymentMethod ) )
			{
				checks.AddRange( SalesRepository.GetCheckLinkBetween( this.From, this.To, SaleStatusEnum.ChangePayment ) );
			}

			DataTable doneCheck = AccountingSystemLogRepository.GetSaleLinkOfDoneInvoices( this.From, this.To );

			foreach ( SaleID check in checks )
			{
				// Log rows match on SaleLink, the check's Hdate and Hno joined as one string.
				IEnumerable<DataRow> rowToUpdate = doneCheck.Rows.OfType<DataRow>().Where( o => o[ "SaleLink" ]?.ToString() == check.Hdate + check.Hno );

				// A sale with no log row is queued. One already logged is queued again only with
				// SaleType C and a last accounting update newer than its latest logged sync, so
				// logged inserts, voids and refunds are not resent. With rows at T1 and T2 and
				// SaleAcLastUpdate between them, Max gives T2 and the sale is skipped.
				if ( rowToUpdate.Count( ) == 0 || (check.SaleType == "C" && rowToUpdate.Max( o => DateTime.Parse( o[ "LastSaleAC_REGDATE" ]?.ToString() ) ) < check.SaleAcLastUpdate) )
				{
					checksToAdd.Add( check.ToAccountingSaleID( MainWindow.Me.SelectedController ) );
				}
			}

			// Split by SaleType: null means a plain insertion, V void, R refund, C change of
			// payment method; any other type falls in none of the lists and never reaches the
			// grid.
			this.salesToInsert = checksToAdd.Where( a => a.SaleID.SaleType == null ).ToList( );
			this.salesToVoid = checksToAdd.Where( a => a.SaleID.SaleType == "V" ).ToList( );
			this.salesToRefund = checksToAdd.Where( a => a.SaleID.SaleType == "R" ).ToList( );
			this.salesToChangePaymentsMethod = checksToAdd.Where( a => a.SaleID.SaleType == "C" ).ToList( );

			if ( this.salesToInsert.Count > 0 || this.salesToVoid.Count > 0 || this.salesToRefund.Count > 0 || this.salesToChangePaymentsMethod.Count > 0 )
			{
				this.AddInvoicesToLoading( this.salesToInsert.Select( o => o.SaleID ), AccountSystemLogOperationEnum.Sale_Insertion );
				this.AddInvoicesToLoading( this.salesToVoid.Select( o => o.SaleID ), AccountSystemLogOperationEnum.Void_Invoice );
				this.AddInvoicesToLoading( this.salesToRefund.Select( o => o.SaleID ), AccountSystemLogOperationEnum.Refund_Sale );
				this.AddInvoicesToLoading( this.salesToChangePaymentsMethod.Select( o => o.SaleID ), AccountSystemLogOperationEnum.Change_paymentMethod );

				this.NotifyPropertyChanged( "TotalObjects" );
			}
		}

		/// <summary>
		/// Finds the grid row for the sale or payment the controller reports on and copies the
		/// percentage into it; reports matching no row, or of another progress type, are dropped.
		/// </summary>
		private void SelectedController_ProgressChanged( ProgressBase data )
		{
			SyncModelInsertion loadingChecke = null;

			if ( data is InvoiceProgressData )
			{
				loadingChecke = this.SyncData.Where( o => o.SaleIDRef == ( ( InvoiceProgressData )data ).Sale ).FirstOrDefault( );
			}
			else if ( data is PaymentProgressData )
			{
				loadingChecke = this.SyncData.Where( o => o.PaymentIDRef == ( ( PaymentProgressData )data ).PaymentID ).FirstOrDefault( );
			}

			if ( loadingChecke != null )
			{
				loadingChecke.Progress = data.Percentage;
			}
		}

		/// <summary>
		/// Called from the worker thread; off the UI thread it re-enters itself through
		/// Dispatcher.Invoke, so the bar and the two counters only change on the UI thread.
		/// </summary>
		public void SetValue( double value )
		{
			if ( this.Dispatcher.CheckAccess() )
			{
				this.prgrs.Value = value;
				this.NotifyPropertyChanged( "TotalInserted" );
				this.NotifyPropertyChanged( "TotalFailed" );
			}
			else
			{
				this.Dispatcher.Invoke( () => this.SetValue( value ) );
			}
		}

		private void Grid_Loaded( object sender, RoutedEventArgs e )
		{
			// Releases the first await in RunCode; once completed, every later run passes it at
			// once.
			this._flag.SetResult( true );
		}

		/// <summary>
		/// code : ce code sera executer lorsque cette topLevel windows sera loaded
		/// </summary>
		/// <param name="code"></param>
		public async void RunCode( Action<CancellationTokenSource> code )
		{
			// The run keeps the token source it was started with, so a Stop still reaches it after a
			// new Start has replaced CancelSource.
			CancellationTokenSource source = this.CancelSource;
			// Blocks until Grid_Loaded has fired, then until the previous run has ended, so two runs
			// never push side by side.
			await this._flag.Task;
			await this._running.WaitAsync();

			try
			{
				// The action runs on a pool thread; any exception it lets through is discarded by
				// the empty catch, so Start's lambda handles its own errors.
				await Task.Run( () => code( source ) );
			}
			catch
			{

			}
			finally
			{
				// Released in finally so a run that threw still lets the next one in.
				this._running.Release();
			}
		}

		private void btnClose_Click( object sender, RoutedEventArgs e )
		{
			// Cancels any run first; its loop stops at the next item's token check.
			this.CancelSource.Cancel();
			this.Close();
		}

		private void btnOK_Click( object sender, RoutedEventArgs e )
		{
			if ( !this._started )
			{
				// A fresh source, since the previous one may already be cancelled and would end
				// the new run at its first item.
				this.CancelSource = new CancellationTokenSource();
				this._started = true;
				this.btnOK.Content = "Stop";
				this.btnOK.Background = Brushes.Gray;
				// Hides the selection column while a run is in progress; InititalState shows it
				// again.
				this.checkCol.Visibility = Visibility.Collapsed;
				this.idx = 0;
				this.Start( );
			}
			else
			{
				this._started = false;
				this.CancelSource.Cancel();
				// Stopping only requests cancellation; the running loop exits at its next item
				// check and resets state again in Start's finally block, unless a new Start followed.
				this.InititalState();
			}
		}

		private void InititalState()
		{
			if ( this.Dispatcher.CheckAccess() )
			{
				this.idx = 0;
				this.btnOK.Content = "Start";
				this.btnOK.Background = new SolidColorBrush( ( Color )ColorConverter.ConvertFromString( "#FF00A2FF" ) );
				this.checkCol.Visibility = Visibility.Visible;
				this.prgrs.Value = 0;
				// Clearing the mapping lets the next BeginProcessInvoices add the same rows again
				// without a duplicate-key error.
				this.GridMapping.Clear();
			}
			else
			{
				this.Dispatcher.Invoke( () => this.InititalState() );
			}
		}

		bool _started = false;

		/// <summary>
		/// A double so idx / totalToSync divides in floating point: after 3 of 8 items the bar
		/// reads 37.5 instead of 0.
		/// </summary>
		double idx = 0;
		int totalToSync = 0;
		/// <summary>
		/// Filled by TryAddChecks on the loading thread and read by BeginProcessInvoices on the
		/// run's thread.
		/// </summary>
		List<SaleIDAccounting> salesToInsert = new List<SaleIDAccounting>();
		List<SaleIDAccounting> salesToVoid = new List<SaleIDAccounting>();
		List<SaleIDAccounting> salesToRefund = new List<SaleIDAccounting>();
		List<SaleIDAccounting> salesToChangePaymentsMethod = new List<SaleIDAccounting>();

		private void Start()
		{
			// A new error list per run, created here on the UI thread so its dialog can later be
			// shown through its own Dispatcher.
			this.errorList = new InsertItemStatus( InsertItemStatus.OpenTypeEnum.Invoice );

			this.RunCode(
				( c ) =>
				{
					try
					{
						this.BeginProcessInvoices( c.Token );
						// Reached once every list has been walked, whether or not single items
						// failed; those failures sit in errorList instead.
						MessageBox.Show( "All invoices has been synced", "Info", MessageBoxButton.OK, MessageBoxImage.Information );

						if ( this.errorList != null && this.errorList.HasErrorsItems() )
						{
							this.errorList.Dispatcher.Invoke( ( ) => this.errorList.ShowDialog( ) );
						}

						// The last-sync mark is set only on this path; a cancelled or failing run
						// skips it.
						AccountingSystemRepository.SetLastSync( MainWindow.Me.SelectedController.SystemType );
					}
					catch ( OperationCanceledException )
					{

					}
					catch ( Exception ex )
					{
						// NoSalesFoundExceptions shows as a warning, every other error as an
						// error.
						MessageBox.Show( ex.Message, "Message", MessageBoxButton.OK, ex is NoSalesFoundExceptions ? MessageBoxImage.Warning : MessageBoxImage.Error );
					}
					finally
					{
						// A run that was stopped and followed by a new Start leaves the state to it.
						if ( c == this.CancelSource )
						{
							this._started = false;
							this.InititalState();
						}
					}
				}
			);
		}

		private void BeginProcessInvoices( CancellationToken token )
		{
			// The counters must be reset before mapping, since each CalcTotalToInsertCount call
			// only adds to them and a stopped run's last item may have advanced idx after Start.
			this.totalToSync = 0;
			this.idx = 0;

			this.CalcTotalToInsertCount( this.salesToInsert );
			this.CalcTotalToInsertCount( this.salesToVoid );
			this.CalcTotalToInsertCount( this.salesToRefund );
			this.CalcTotalToInsertCount( this.salesToChangePaymentsMethod );
			this.CalcTotalToInsertCount( this.paymentToInsert );

			// Operations run in a fixed order: insertions, payment-method changes, refunds, voids,
			// then house-account payments. Each pass takes a snapshot array of its rows from the
			// mapping.
			this.InsertProcess( this.GridMapping.Keys.Where( o => o.Operation == AccountSystemLogOperationEnum.Sale_Insertion ).ToArray(), AccountSystemLogOperationEnum.Sale_Insertion, token );
			this.InsertProcess( this.GridMapping.Keys.Where( o => o.Operation == AccountSystemLogOperationEnum.Change_paymentMethod ).ToArray(), AccountSystemLogOperationEnum.Change_paymentMethod, token );
			this.InsertProcess( this.GridMapping.Keys.Where( o => o.Operation == AccountSystemLogOperationEnum.Refund_Sale ).ToArray(), AccountSystemLogOperationEnum.Refund_Sale, token );
			this.InsertProcess( this.GridMapping.Keys.Where( o => o.Operation == AccountSystemLogOperationEnum.Void_Invoice ).ToArray(), AccountSystemLogOperationEnum.Void_Invoice, token );
			this.InsertProcess( this.GridMapping.Keys.Where( o => o.Operation == AccountSystemLogOperationEnum.HA_Payment ).ToArray(), AccountSystemLogOperationEnum.HA_Payment, token );
		}

		private void InsertProcess( SyncModelInsertion[] invoiceModelList, AccountSystemLogOperationEnum operation, CancellationToken token )
		{
			foreach ( var loadingInvoice in invoiceModelList )
			{
				// The check sits outside the try, so cancellation is not recorded as an item
				// failure; it leaves the whole run and ends in Start's OperationCanceledException
				// handler.
				token.ThrowIfCancellationRequested( );
				// Stays null if the failure comes before the reference is read, so the error item
				// then has no name.
				string localRef = null;

				try
				{
					loadingInvoice.Status = AccountSystemLogStatusEnum.InProgress;

					switch ( operation )
					{
						case AccountSystemLogOperationEnum.Sale_Insertion:
							var item = ( SaleIDAccounting )this.GridMapping[ loadingInvoice ];

							localRef = item.ToLocalCheckLink( );

							// The controller's returned total is compared with the row's
							// AmountDue, rounded when loaded; a mismatch is logged as an error but
							// the item still ends Complete.
							if ( ( double )MainWindow.Me.SelectedController.InsertInvoice( item, true ) != loadingInvoice.AmountDue )
							{
								this.errorList?.AddErrorItem( new ErrorItem( ) { Name = localRef, ErrorMsg = "- Done, But Invoice amount mismatch with POPs" } );
							}

							break;
						case AccountSystemLogOperationEnum.Change_paymentMethod:
							item = ( SaleIDAccounting )this.GridMapping[ loadingInvoice ];
							localRef = item.ToLocalCheckLink( );

							MainWindow.Me.SelectedController.ChangeInvoicePaymentMethod( item );
							break;
						case AccountSystemLogOperationEnum.Refund_Sale:
							item = ( SaleIDAccounting )this.GridMapping[ loadingInvoice ];
							localRef = item.ToLocalCheckLink( );

							MainWindow.Me.SelectedController.RefundInvoice( item );
							break;
						case AccountSystemLogOperationEnum.Void_Invoice:
							item = (SaleIDAccounting)this.GridMapping[loadingInvoice];
							localRef = item.ToLocalCheckLink( );

							MainWindow.Me.SelectedController.VoidInvoice( item );
							break;
						case AccountSystemLogOperationEnum.HA_Payment:
							var itemPayment = ( HAPaymentID )this.GridMapping[ loadingInvoice ];
							localRef = itemPayment.ToLocalRef();

							MainWindow.Me.SelectedController.InsertHouseAccountsPayments( itemPayment );
							break;
					}

					loadingInvoice.Status = AccountSystemLogStatusEnum.Complete;
				}
				catch ( Exception ex)
				{
					// A failed item is recorded and marked Failed, and the loop moves on to the
					// next one.
					this.errorList?.AddErrorItem( new ErrorItem( ) { Name = localRef, ErrorMsg = ex.Message } );
					loadingInvoice.Status = AccountSystemLogStatusEnum.Failed;
				}
				finally
				{
					this.Dispatcher.Invoke( () => this.grid.ScrollIntoView( loadingInvoice ) );

					// Failed items advance the bar too, so it reaches 100 once every mapped item
					// has been tried. With no mapped items no loop runs, so a zero total is never
					// divided by.
					this.SetValue( ( ++this.idx / this.totalToSync ) * 100 );
				}
			}
		}

		private void AddInvoicesToLoading( IEnumerable<SaleID> checks, AccountSystemLogOperationEnum operation)
		{
			foreach ( var check in checks)
			{
				// Each row is built inside Dispatcher.Invoke, so GetTAMT also runs on the UI
				// thread. The amount is rounded away from zero to the controller's DecimalFraction
				// digits: with 2, a total of 10.125 becomes 10.13.
				this.Dispatcher.Invoke( ( ) => this.SyncData.Add( new SyncModelInsertion( check )
				{
					InvoiceRef = check.CheckLink,
					AmountDue = Math.Round( SalesRepository.GetTAMT( check ), ( int )MainWindow.Me.SelectedController.DecimalFraction, MidpointRounding.AwayFromZero ),
					Customer = check.CusotmerName,
					Progress = 0,
					Status = AccountSystemLogStatusEnum.Pending,
					CanInsert = true,
					Operation = operation,
					Date = check.RegDate.Value.ToShortDateString()
				} ) );
			}
		}

		private void AddInvoicesToLoading( IEnumerable<HAPaymentID> payments, AccountSystemLogOperationEnum operation )
		{
			foreach ( var payment in payments )
			{
				// Payments take their stored Amount, rounded the same way as sales.
				this.Dispatcher.Invoke( ( ) => this.SyncData.Add( new SyncModelInsertion( payment )
				{
					InvoiceRef = "~",
					AmountDue = Math.Round( payment.Amount, ( int )MainWindow.Me.SelectedController.DecimalFraction, MidpointRounding.AwayFromZero ),
					Customer = payment.CustomerName,
					Progress = 0,
					Status = AccountSystemLogStatusEnum.Pending,
					CanInsert = true,
					Operation = operation,
					Date = payment.RegDate.ToShortDateString( )
				} ) );
			}
		}

		private void CalcTotalToInsertCount( List<SaleIDAccounting> sales )
		{
			foreach ( var sale in sales )
			{
				// Only rows still present, still selected and not yet Complete join the run, so
				// after a Stop a new Start retries failed and pending rows and skips finished
				// ones.
				var item = this.SyncData.Where( o => o.SaleIDRef == sale.SaleID ).FirstOrDefault( );

				if ( item != null && item.CanInsert && item.Status != AccountSystemLogStatusEnum.Complete)
				{
					this.GridMapping.Add( item, sale );
					this.totalToSync++;
				}
			}
		}

		private void CalcTotalToInsertCount( List<HAPaymentID> payments )
		{
			foreach ( var pay in payments )
			{
				// Same rule for payments, matched on PaymentIDRef.
				var item = this.SyncData.Where( o => o.PaymentIDRef == pay ).FirstOrDefault( );

				if ( item != null && item.CanInsert && item.Status != AccountSystemLogStatusEnum.Complete)
				{
					this.GridMapping.Add( item, pay );
					this.totalToSync++;
				}
			}
		}

		private void btnSelectAll_Click( object sender, RoutedEventArgs e )
		{
			// CanInsert is read by CalcTotalToInsertCount at the next Start, so these buttons
			// decide which rows that run takes.
			foreach ( SyncModelInsertion item in this.grid.Items )
			{
				item.CanInsert = true;
			}
		}

		private void btnUnSelectAll_Click( object sender, RoutedEventArgs e )
		{
			foreach ( SyncModelInsertion item in this.grid.Items )
			{
				item.CanInsert = false;
			}
		}

		/// <summary>
		/// The handler is removed when the window closes; removing it here again does nothing.
		/// </summary>
		~SyncDataLoading()
		{
			MainWindow.Me.SelectedController.ProgressChanged -= this.SelectedController_ProgressChanged;
		}

		private void grid_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Each mouse press on the grid flips the selected row's CanInsert; with no selected
			// row nothing changes.
			if ( this.grid.SelectedItem != null )
			{
				( ( SyncModelInsertion )this.grid.SelectedItem ).CanInsert = !( ( SyncModelInsertion )this.grid.SelectedItem ).CanInsert;
			}
		}
	}
}
