/*
 * Keeps three WPF collection views over orders fetched from a WCF data service: running orders, a
 * queue of paused running orders, and one page of finished history orders. Running orders, media
 * and the super client are requested through the overridden FillQueryBatch, and their results are
 * handled in OnResponseReceived. After the first load, only records newer than the largest
 * LastModifiedDate seen so far are requested. A CollectionChanged handler wraps each Order entity
 * in an OrderViewModel, and the views filter and sort those wrappers. History is loaded separately
 * by SendHistoryOrdersQuery, which runs again whenever the page, the page size or the refresh
 * command changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.Core;
using System.Diagnostics;
using System.Windows.Input;


namespace Lanbero.RobotManager.WebGUI.ViewModels
{
	public class OrderListViewModel : PollingDataServiceBasedViewModel<RobotManagerEntities>
	{      
		private bool _SortAscending;
        private bool _ShowBackupMediaInOrderList;

		/// <summary>
		/// Paging state for the history list. The page is 1-based, and the page count is never set
		/// below 1 by SendHistoryOrdersQuery.
		/// </summary>
		private int _HistoryOrdersVisibleCount;
		private int _HistoryOrdersPageCount;
		private int _CurrentHistoryOrdersPage;
		private int _HistoryOrdersTotalCount;

		private DelegateCommand _HistoryPageForward;
		private DelegateCommand _HistoryPageBack;
		private DelegateCommand _HistoryPageForwardComplete;
		private DelegateCommand _HistoryPageBackComplete;
        private DelegateCommand _HistoryRefresh;
		 
		#region Private Properties

		/// <summary>
		/// Gets or sets the orders.
		/// </summary>
		/// <value>The orders.</value>
		private DataServiceCollection<Order> RunningOrderModels
		{
			get;
			set;
		}

        /// <summary>
        /// Wrappers for RunningOrderModels, kept in step by RunningOrderModelsCollectionChanged.
        /// Both RunningOrders and RunningOrdersQueue are views over this one list.
        /// </summary>
        private ObservableCollection<OrderViewModel> RunningOrderViewModels
        {
            get;
            set;
        }

		private DataServiceCollection<Order> HistoryOrderModels
		{
			get;
			set;
		}

        private ObservableCollection<OrderViewModel> HistoryOrderViewModels
        {
            get;
            set;
        }

		/// <summary>
		/// High-water marks for incremental polling. SQLDateTimeValues.MinValue means nothing has
		/// been received yet, so the next query is a full one.
		/// </summary>
		private DateTime OrdersLastModifiedDate
		{
			get;
			set;
		}

		private DateTime MediumsLastModifiedDate
		{
			get;
			set;
		}

		private Client SuperClient
		{
			get;
			set;
		}

		#endregion
		

		#region Construction
		
		/// <summary>
		/// Initializes a new instance of the OrderListViewModel
		/// </summary>
		/// <param name="dataServiceUri">The data service URI.</param>
		public OrderListViewModel(Uri dataServiceUri)
			: base(dataServiceUri)
		{
			// Set before any query is built so the first poll fetches everything rather than only
			// newer rows.
			OrdersLastModifiedDate = SQLDateTimeValues.MinValue;
			MediumsLastModifiedDate = SQLDateTimeValues.MinValue;
		
			EnvironmentViewModel = EnvironmentViewModel.GetInstance();
			EnvironmentViewModel.PropertyChanged += EnvironmentViewModelPropertyChanged;

			// The collections and views must exist before SortAscending is assigned below, because
			// its setter casts RunningOrders.CustomSort to OrderComparer and refreshes the view.
			RunningOrderModels = new DataServiceCollection<Order>(RemoteDatabase);
			RunningOrderModels.CollectionChanged += RunningOrderModelsCollectionChanged;
			RunningOrderViewModels = new ObservableCollection<OrderViewModel>();

			RunningOrders = new ListCollectionView(RunningOrderViewModels);
			RunningOrders.Filter = OrderListFilter;
			RunningOrders.CustomSort = new OrderComparer();

            ShowBackupMediaInOrderList = false;
			// The field starts false, so this assignment runs the setter and pushes true into the
			// OrderComparer. The line above matches the field's default and changes nothing.
			SortAscending = true;


			RunningOrdersQueue = new ListCollectionView(RunningOrderViewModels);
			RunningOrdersQueue.Filter = RunningOrdersQueueFilter;
			RunningOrdersQueue.CurrentChanged+=RunningOrdersQueueCurrentChanged;
			// Queue order puts higher Priority first; among equal priorities the oldest order
			// comes first.
			RunningOrdersQueue.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Descending));
			RunningOrdersQueue.SortDescriptions.Add(new SortDescription("Model.CreatedDate", ListSortDirection.Ascending));


			HistoryOrderModels = new DataServiceCollection<Order>(RemoteDatabase);
			HistoryOrderModels.CollectionChanged += HistoryOrderModelsCollectionChanged;
			HistoryOrderViewModels = new ObservableCollection<OrderViewModel>();

			HistoryOrders = new ListCollectionView(HistoryOrderViewModels);
			HistoryOrders.SortDescriptions.Add(new SortDescription("Model.CreatedDate", ListSortDirection.Descending));

			
			UpdateIntervalInMs = 900;
			// Must be non-zero before SendHistoryOrdersQuery runs, since the page count divides by
			// it.
			_HistoryOrdersVisibleCount = 10;
			_CurrentHistoryOrdersPage = 1;

			SendHistoryOrdersQuery();
		}

       

		/// <summary>
		/// Shows the priority selector only on the queue's current item, and only once it has
		/// paused (not while it is still pausing; the server keeps both as the order's state). The
		/// loop walks RunningOrders, so orders filtered out of that view keep their old visibility.
		/// </summary>
		void RunningOrdersQueueCurrentChanged(object sender, EventArgs e)
		{
			foreach (var order in RunningOrders.Cast<OrderViewModel>())
			{
				order.PrioritySelectorVisibility = (RunningOrdersQueue.CurrentItem == order && order.Model.StateOrd != (int)OrderOperation.Pausing)
					? Visibility.Visible : Visibility.Hidden;
			}
		}

		private void EnvironmentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSingleClientModeActive")
			{
				RobotManagerApp.InvokeOnUIThread(() => RunningOrders.Refresh());
			}
		}

		/// <summary>
		/// An order is queued only when it is paused or pausing, which the server keeps as the
		/// order's state (in place of an operation of an order in progress).
		/// </summary>
		private bool RunningOrdersQueueFilter(object o)
		{
			OrderViewModel order = o as OrderViewModel;
			if (order == null)
			{
				return false;
			}
			else
			{

				bool isPaused = order.Model.StateOrd == (int)OrderOperation.Paused;
				bool isPausing = order.Model.StateOrd == (int)OrderOperation.Pausing;
				return (isPaused || isPausing);
			}
		}

		/// <summary>
		/// Backup-medium orders are hidden unless the feature is licensed and the toggle is on. In
		/// single-client mode they are also hidden unless their Client is the same object as
		/// SuperClient. Every order that passes these checks is shown for the listed states; any
		/// other state is shown only when ForceOrderVisibleInList is set.
		/// </summary>
		private bool OrderListFilter(object o)
		{
			OrderViewModel order = o as OrderViewModel;
			if (order == null)
			{
				return false;
			}
			else
			{
				if (order.MediumType.IsBackupMedium)
				{
					if (!EnvironmentViewModel.IsBackupMediumSupportLicensed || !ShowBackupMediaInOrderList)
						return false;

					if (EnvironmentViewModel.IsSingleClientModeActive && order.Model.Client != SuperClient)
						return false;
				}
				switch (order.State)
				{
					case OrderState.Pausing:
					case OrderState.Paused:
					case OrderState.InProgress:
					case OrderState.Replay:
					case OrderState.Retry:
					case OrderState.Failed:
					case OrderState.FailedPartially:
						return true;

					default:
						return order.ForceOrderVisibleInList;
				}
			}
		}
		#endregion


		#region PropertiesWithMemberNotification


		public EnvironmentViewModel EnvironmentViewModel
		{
			get;
			private set;
		}

		public ListCollectionView RunningOrders
		{
			get;
			private set;
		}

		public ListCollectionView RunningOrdersQueue
		{
			get;
			private set;
		}

		public ListCollectionView HistoryOrders
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [sort ascending].
		/// </summary>
		/// <value><c>true</c> if [sort ascending]; otherwise, <c>false</c>.</value>
		public bool SortAscending
		{
			get
			{
				return _SortAscending;
			}
			set
			{
				if (value != _SortAscending)
				{
					_SortAscending = value;
					OnPropertyChanged("SortAscending");
					((OrderComparer)RunningOrders.CustomSort).SortByCreationDateAscending = value;
					RunningOrders.Refresh();
				}
			}
		}

        public bool ShowBackupMediaInOrderList
        {
            get
            {
                return _ShowBackupMediaInOrderList;
            }
            set
            {
                if (value != _ShowBackupMediaInOrderList)
                {
                    _ShowBackupMediaInOrderList = value;
                    OnPropertyChanged("ShowBackupMediaInOrderList");
                    RunningOrders.Refresh();
                }
            }
        }

		public int CurrentHistoryOrdersPage
		{
			get
			{
				return _CurrentHistoryOrdersPage;
			}
			set
			{
				// No range check is made here; the paging commands keep the value between 1 and
				// HistoryOrdersPageCount. Each real change reloads the page.
				if (value != _CurrentHistoryOrdersPage)
				{
					_CurrentHistoryOrdersPage = value;
					OnPropertyChanged("CurrentHistoryOrdersPage");
					SendHistoryOrdersQuery();
				}
			}
		}

		public int HistoryOrdersVisibleCount
		{
			get
			{
				return _HistoryOrdersVisibleCount;
			}
			set
			{
				if (value != _HistoryOrdersVisibleCount)
				{
					_HistoryOrdersVisibleCount = value;
					OnPropertyChanged("HistoryOrdersVisibleCount");
					// Resetting to page 1 reloads if the page was not already 1, and the next line
					// reloads again in either case.
					CurrentHistoryOrdersPage = 1;
					SendHistoryOrdersQuery();
				}
			}
		}

		public int HistoryOrdersPageCount
		{
			get
			{
				return _HistoryOrdersPageCount;
			}
			set
			{
				if (value != _HistoryOrdersPageCount)
				{
					_HistoryOrdersPageCount = value;
					OnPropertyChanged("HistoryOrdersPageCount");
				}
			}
		}

		public int HistoryOrdersTotalCount
		{
			get
			{
				return _HistoryOrdersTotalCount;
			}
			set
			{
				if (value != _HistoryOrdersTotalCount)
				{
					_HistoryOrdersTotalCount = value;
					OnPropertyChanged("HistoryOrdersTotalCount");
				}
			}
		}

		public DelegateCommand HistoryPageForward
		{
			get
			{
				if (_HistoryPageForward == null)
				{
					// Created lazily on first binding, so each command is a single instance shared
					// by all bindings.
					_HistoryPageForward = new DelegateCommand(() => ExecuteHistoryPageForward(), () => CanExecuteHistoryPageForward);
				}
				return _HistoryPageForward;
			}
		}

		public DelegateCommand HistoryPageBack
		{
			get
			{
				if (_HistoryPageBack == null)
				{
					_HistoryPageBack = new DelegateCommand(() => ExecuteHistoryPageBack(), () => CanExecuteHistoryPageBack);
				}
				return _HistoryPageBack;
			}
		}

		private void ExecuteHistoryPageForward()
		{
			CurrentHistoryOrdersPage = CurrentHistoryOrdersPage + 1;
		}

		private void ExecuteHistoryPageBack()
		{
			CurrentHistoryOrdersPage = CurrentHistoryOrdersPage - 1;
		}

		public DelegateCommand HistoryPageForwardComplete
		{
			get
			{
				if (_HistoryPageForwardComplete == null)
				{
					// Jumps straight to the last page. It is enabled under the same condition as a
					// single step forward.
					_HistoryPageForwardComplete = new DelegateCommand(() => ExecuteHistoryPageForwardComplete(), () => CanExecuteHistoryPageForward);
				}
				return _HistoryPageForwardComplete;
			}
		}

		public DelegateCommand HistoryPageBackComplete
		{
			get
			{
				if (_HistoryPageBackComplete == null)
				{
					_HistoryPageBackComplete = new DelegateCommand(() => ExecuteHistoryPageBackComplete(), () => CanExecuteHistoryPageBack);
				}
				return _HistoryPageBackComplete;
			}
		}

		private void ExecuteHistoryPageForwardComplete()
		{
			CurrentHistoryOrdersPage = HistoryOrdersPageCount;
		}

		private void ExecuteHistoryPageBackComplete()
		{
			CurrentHistoryOrdersPage = 1;
		}


		/// <summary>
		/// For example, on page 3 of 3 this is false, and the forward commands are disabled.
		/// </summary>
		private bool CanExecuteHistoryPageForward
		{
			get
			{
				if (CurrentHistoryOrdersPage < HistoryOrdersPageCount)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		private bool CanExecuteHistoryPageBack
		{
			get
			{
				if (CurrentHistoryOrdersPage > 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public DelegateCommand HistoryRefresh
		{
			get
			{
				if (_HistoryRefresh == null)
				{
					_HistoryRefresh = new DelegateCommand(() => ExecuteHistoryRefresh(), () => true);
				}
				return _HistoryRefresh;
			}
		}


        public void ExecuteHistoryRefresh()
        {
            SendHistoryOrdersQuery();
        }


		#endregion

		#region Methods

		protected override void FillQueryBatch(List<DataServiceRequest> requests)
		{
			// Running orders (Order.IsRunningOrder) are those below SuccessfullyCompleted, or those up
			// to FailedPartially (completed, replayed, retried, failed or partially failed) that changed
			// in the last ten minutes; so a Failed order (a robot's bar code read error fails the order)
			// comes only while it is that recent. Newest OrderId comes first.
			var orderQueryRunning = RemoteDatabase.Orders.Expand(o => o.MediumType).Expand(o => o.Mediums).Expand(o => o.MediaSizeType)
													.Expand(o => o.Client).Expand(o => o.CoverFormat)
													.OrderByDescending(o => o.OrderId)
													.Where(Order.IsRunningOrder);

			if (OrdersLastModifiedDate != SQLDateTimeValues.MinValue)
			{
				// Incremental poll: only orders changed after the newest LastModifiedDate already
				// received.
				orderQueryRunning = orderQueryRunning.Where(o => o.LastModifiedDate > OrdersLastModifiedDate);
			}
			requests.Add(orderQueryRunning as DataServiceRequest);


			if (MediumsLastModifiedDate != SQLDateTimeValues.MinValue)
			{
				requests.Add(RemoteDatabase.Mediums.Where(m => m.LastModifiedDate > MediumsLastModifiedDate) as DataServiceRequest);
			}
			else
			{
				// With no medium received yet, the first request is limited to media changed in
				// the last three days.
				requests.Add(RemoteDatabase.Mediums.Where(m => m.LastModifiedDate > DateTime.Now.AddDays(-3)) as DataServiceRequest);
			}

			requests.Add(RemoteDatabase.Clients.Where(c => c.IsSuperClient) as DataServiceRequest);

			// Runs only with a debugger attached. Each order flagged WantsToJumpOver triggers one
			// SetMediumsToDone call with its OrderId. The flag is cleared at once, so the next
			// poll does not send it again.
			if (Debugger.IsAttached)
			{
				foreach (OrderViewModel order in RunningOrders)
				{
					if (order.WantsToJumpOver)
					{
						Uri fakeUri = new Uri(string.Format("SetMediumsToDone?orderId={0}", order.Model.OrderId), UriKind.RelativeOrAbsolute);
						RemoteDatabase.BeginExecute<bool>(fakeUri, SetMediumsToDoneComplete, null);
						order.WantsToJumpOver = false;
					}
				}
			}
		}

		/// <summary>
		/// Ends the asynchronous call and discards both its result and any exception.
		/// </summary>
		public void SetMediumsToDoneComplete(IAsyncResult result)
		{
			try
			{
				RemoteDatabase.EndExecute<bool>(result);
			}
			catch
			{
			}

		}

		protected override void OnResponseReceived(QueryOperationResponse response)
		{
			// Responses are told apart by element type, because the batch holds one query each for
			// orders, media and clients.
			if (response.Query.ElementType == typeof(Order))
			{
				RobotManagerApp.InvokeOnUIThread(delegate { AddNewItemsToList<Order>(response, RunningOrderModels); });
				if (RunningOrderModels.Any())
				{
					OrdersLastModifiedDate = RunningOrderModels.Max(o => o.LastModifiedDate);
				}
			}
			if (response.Query.ElementType == typeof(Medium))
			{
				List<Medium> newMediums = response.Cast<Medium>().ToList();
				if (newMediums.Any())
				{
					// Media results are used here only to advance the high-water mark for the next
					// poll.
					MediumsLastModifiedDate = newMediums.Max(m => m.LastModifiedDate);
				}
			}
			if (response.Query.ElementType == typeof(Client))
			{
				// Takes the first super client, or null if none is returned. The view refreshes
				// only when the reference changes, because OrderListFilter compares Client
				// references.
				Client superClient = response.Cast<Client>().FirstOrDefault();
				if (superClient != SuperClient)
				{
					SuperClient = superClient;
					RobotManagerApp.InvokeOnUIThread(delegate { RunningOrders.Refresh(); });
				}
			}
		}
		
		protected override void OnBeforeRefresh(ref bool cancelRequest)
		{
			base.OnBeforeRefresh(ref cancelRequest);
			// When running locally and the server state is false or unknown (null), the request is
			// cancelled.
			if (RobotManagerClient.IsRunningLocal)
			{
				if (!(RobotManagerClient.IsServerRunning ?? false))
				{
					cancelRequest = true;
					return;
				}
			}
			// Pending local edits are saved synchronously before the new data is read.
			if (RemoteDatabase.HasChanges())
			{
				RemoteDatabase.SaveChanges();
			}
		}

		protected void SendHistoryOrdersQuery()
		{
			
			// This query runs outside the polling cycle, so it applies the same cancel and save
			// guard itself.
			bool cancel = false;
			OnBeforeRefresh(ref cancel);
			if (cancel)
			{
				return;
			}


		
			// Selects one page of finished orders. For example, page 3 with 10 per page skips 20
			// and takes 10, newest OrderId first.
			var orderQHistory = RemoteDatabase.Orders.Expand(o => o.MediumType).Expand(o => o.MediaSizeType)
													.Where(o => o.StateOrd >= (int)OrderState.SuccessfullyCompleted || o.StateOrd == (int)OrderState.Failed)
													.OrderByDescending(o => o.OrderId)
													.Skip(HistoryOrdersVisibleCount * (CurrentHistoryOrdersPage - 1))
													.Take(HistoryOrdersVisibleCount);

			// Count() executes a separate request at once, on the calling thread, before the batch
			// is sent.
			int ordersHistoryCount = RemoteDatabase.Orders.Where(o => o.StateOrd >= (int)OrderState.SuccessfullyCompleted || o.StateOrd == (int)OrderState.Failed).Count();
			HistoryOrdersTotalCount = ordersHistoryCount;

            // Ceiling division: 23 orders at 10 per page gives (23 + 9) / 10 = 3 pages. No orders
            // gives 0, which is raised to 1 below.
            int pageCount = (ordersHistoryCount + HistoryOrdersVisibleCount - 1) / HistoryOrdersVisibleCount;
            if (pageCount > 0)
            {
                HistoryOrdersPageCount = pageCount;
            }
            else
            {
                HistoryOrdersPageCount = 1;
            }
			

                       
			var requests = new List<DataServiceRequest>();

			requests.Add(orderQHistory as DataServiceRequest);

			// Server values replace any local values on entities that are already tracked.
			RemoteDatabase.MergeOption = MergeOption.OverwriteChanges;
			// The true state object makes the completion handler re-query command availability, so
			// the paging buttons update.
			RemoteDatabase.BeginExecuteBatch(HistoryBatchQueryComplete, true, requests.ToArray());


		}

		private void HistoryBatchQueryComplete(IAsyncResult asyncResult)
		{
			try
			{
				DataServiceResponse response = RemoteDatabase.EndExecuteBatch(asyncResult);
				foreach (QueryOperationResponse operationResponse
										in response)
				{
					// Each failed operation reports its error. Each successful one clears the
					// connection status.
					if (operationResponse.Error != null)
					{
						RobotManagerClient.SetConnectionStatus(operationResponse.Error);
						OnCommunicationError(operationResponse.Error);
					}
					else
					{
						RobotManagerClient.SetConnectionStatus(null);

						if (operationResponse.Query.ElementType == typeof(Order))
						{
							RobotManagerApp.InvokeOnUIThread(() =>
							{
                                // The page contents are replaced, not merged. The view-model list
                                // is cleared directly because the handler only removes wrappers
                                // for items listed in OldItems.
                                HistoryOrderModels.Clear();
                                HistoryOrderViewModels.Clear();
								AddNewItemsToList<Order>
									(operationResponse, HistoryOrderModels);
							});
						}
					}
				}
			}
			catch (Exception e)
			{
				RobotManagerClient.SetConnectionStatus(e);
				OnCommunicationError(e);
			}
			finally
			{
				// The history query does not take the ReadyForUpdate gate, so it leaves it alone here
				// (setting it would open it while a poll batch is still running).
				RobotManagerApp.InvokeOnUIThread(() =>
                    {
                        HistoryOrders.Refresh();
                    });
			}
			if (asyncResult.AsyncState != null)
			{
				RobotManagerApp.InvokeOnUIThread(() => CommandManager.InvalidateRequerySuggested());
			}

            
		}
		

		/// <summary>
		/// New entities get a wrapper that reports State and Operation changes. Removed entities
		/// are matched to their wrapper by Model reference, and the wrapper is detached before
		/// removal.
		/// </summary>
		private void RunningOrderModelsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var order in e.NewItems.Cast<Order>())
				{
					var vm = OrderViewModel.CreateViewModel(order, this);
					vm.PropertyChanged += OrderViewModelPropertyChanged;
					RunningOrderViewModels.Add(vm);
					
				}
			}
			if (e.OldItems != null)
			{
				foreach (var order in e.OldItems.Cast<Order>())
				{
					var vm = RunningOrderViewModels.FirstOrDefault(vm1 => vm1.Model == order);
					if (vm != null)
					{
						vm.PropertyChanged -= OrderViewModelPropertyChanged;
						RunningOrderViewModels.Remove(vm);
					}
				}
			}
		}

		private void HistoryOrderModelsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var order in e.NewItems.Cast<Order>())
				{
					var vm = OrderViewModel.CreateViewModel(order, this);
					vm.PropertyChanged += OrderViewModelPropertyChanged;
					HistoryOrderViewModels.Add(vm);
				}
			}
			if (e.OldItems != null)
			{
				foreach (var order in e.OldItems.Cast<Order>())
				{
					var vm = HistoryOrderViewModels.FirstOrDefault(vm1 => vm1.Model == order);
					if (vm != null)
					{
						vm.PropertyChanged -= OrderViewModelPropertyChanged;
						HistoryOrderViewModels.Remove(vm);
					}
				}
			}
		}

		/// <summary>
		/// State and Operation drive the filters and the sort order, so all three views are
		/// refreshed when either changes.
		/// </summary>
		private void OrderViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
				case "Operation":
					RunningOrdersQueue.Refresh();
					HistoryOrders.Refresh();
					RunningOrders.Refresh();
					break;
			}
		}
		#endregion
	}
}
