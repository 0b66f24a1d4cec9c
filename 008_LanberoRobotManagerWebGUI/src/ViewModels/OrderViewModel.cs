/*
 * Wraps one order entity for display in the order list. It mirrors the order's state, current
 * operation, priority, data size and image count into notifying properties, and turns them into
 * localized status, date and step texts. Changes flow both ways: the model's PropertyChanged
 * handler copies values in, and the State, Operation and Priority setters write changed values
 * back to the model, with equality checks stopping the round trip. A per-order list of steps
 * groups the operations so the view can show progress. Two dispatcher timers refresh the
 * collecting-data countdown text and keep finished orders visible for a configured number of
 * minutes, while commands pause, resume, abort, retry, skip ahead or change priority.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Lanbero.RobotManager.WebGUI.Properties;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    /// <summary>
    /// Abstract base for the medium-specific order view models returned by CreateViewModel;
    /// AddOrderSteps is virtual so a subclass can supply its own step sequence.
    /// </summary>
    public abstract class OrderViewModel : ViewModelBase<Order>
    {
        #region Transient Inner Implementations

        /// <summary>
        /// Constructor used in Blend development.
        /// </summary>
        public OrderViewModel()
        {
            Steps = new ObservableCollection<OrderStepViewModel>();
            AddOrderSteps();
            GetStepsDisplayNames();
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="order">Assign the adapted Order-Entity.</param>
        /// <param name="orderList">The OrderListViewModel containing and serving this OrderViewModel.</param>
        /// <exception cref="ArgumentNullException">
        /// If orderList is null.
        /// </exception>
        public OrderViewModel(Order order, OrderListViewModel orderList)
            : base(order)
        {
            if (orderList == null)
            {
                throw new ArgumentNullException("orderList");
            }

            // Clears the skip-ahead flag through the field, so no change notification is raised
            // during construction.
            this._WantstoJumpOver = false;

            // Copies the entity's values into the notifying properties; each setter compares
            // against its backing field, so only values that differ from the field defaults raise
            // PropertyChanged.
            MediumType = order.MediumType;
            // Must be assigned before PriorityOrd below, because the Priority setter that
            // PriorityOrd triggers refreshes this list's RunningOrdersQueue.
            OrderListViewModel = orderList;
            // The collection must exist before AddOrderSteps fills it further down.
            Steps = new ObservableCollection<OrderStepViewModel>();
            ContentDescription = order.PatientName;
            Identifier = order.Identifier;
            MediumTypeName = order.MediumType.Name;
            TotalDataSize = order.TotalDataSize;
            TotalDataSizeFormated = BytesFormater.FormatBytes(TotalDataSize);
            TotalSopCount = order.TotalSopCount;
            // Setting State also rebuilds the status text, the status and pause button brushes and
            // HistoryState, and starts the keep-visible timer if the order is already finished and
            // was modified recently.
            State = (OrderState)order.StateOrd;
            // For an order still collecting data on a non-backup medium, this starts the countdown
            // refresh timer through GetCurrentStatusText.
            Operation = (Operation) order.CurrentOperationOrd;
            LastDataReceivedAt = order.LastDataReceivedAt; 
            Identifier = order.Identifier;
            // Starts from the current number of SOP instances; SopInstancesChanged, subscribed at
            // the end of the constructor, keeps it current.
            ImageCount=order.SopInstances.Count();
            PriorityOrd = order.PriorityOrd;
            PrioritySelectorVisibility = Visibility.Hidden; 

            // From here on, model changes are mirrored by OnModelPropertyChanged, and language
            // changes by EnvironmentViewModelPropertyChanged on the shared environment instance.
            Model.PropertyChanged += OnModelPropertyChanged;
            EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            EnvironmentViewModel.PropertyChanged += EnvironmentViewModelPropertyChanged;

            // The texts are computed after State and Operation are set, since the status text
            // reads both.
            CreationDateText = GetCreationDateText();
            CreationTimeText = GetCreationTimeText();
            CurrentStatusText = GetCurrentStatusText();

            // The long literals make the multiplication 64-bit: a 4700 MB medium gives
            // 4,928,307,200 bytes, which is above the int range. A SizeInMb of zero makes the
            // division below throw DivideByZeroException.
            SizeOfBackupMediumInBytes = (order.MediaSizeType.SizeInMb*1024L*1024L);

            // Gives a whole-percent fill level from long division, stored in a double. For
            // example, 350 MB of data on a 700 MB medium gives 36,700,160,000 / 734,003,200 = 50.
            // The fraction is dropped, so 351 MB also gives 50.
            FillLevel = (TotalDataSize*100)/(SizeOfBackupMediumInBytes);

            // Backup orders are labelled by their zero-padded order id, so OrderId 42 becomes
            // #00042; other orders show their identifier.
            if (Model.MediumType.IsBackupMedium)
            {
                DisplayName = string.Format("#{0:D5}", Model.OrderId);
            }
            else
            {
                DisplayName = Identifier;
            }

            // Steps are built last, so AddOrderSteps sees the assigned Model and its IsEncrypted
            // flag; they are then named in the current language.
            AddOrderSteps();
            GetStepsDisplayNames();

            // The image count follows images added to or removed from the entity after
            // construction.
            order.SopInstances.CollectionChanged += SopInstancesChanged;
        }

        /// <summary>
        /// Called when another language has been selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void EnvironmentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a language switch matters here. All localized texts are rebuilt and the step
            // names are reassigned, so the order view changes language without being recreated.
            if (e.PropertyName == "LanguageSelection")
            {
                CreationDateText = GetCreationDateText();
                CreationTimeText = GetCreationTimeText();
                CurrentStatusText = GetCurrentStatusText();

                GetStepsDisplayNames();
            }
        }

        /// <summary>
        /// Recounts instead of adjusting by the event's item lists, so every kind of change,
        /// including a reset, leaves ImageCount correct.
        /// </summary>
        private void SopInstancesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ImageCount = Model.SopInstances.Count;
        }

        /// <summary>
        /// Fires every 500 ms while data is collected, so the remaining-timeout text counts down.
        /// Once Operation has moved past CollectingData, it rebuilds the text one last time and
        /// stops itself.
        /// </summary>
        private void TimeoutTextTimerTick(object sender, EventArgs e)
        {
            CurrentStatusText = GetCurrentStatusText();

            if (Operation != Operation.CollectingData)
            {
                StopTimeoutTextTimer();
            }
        }

        /// <summary>
        /// Set language-dependent step names.
        /// </summary>
        private void GetStepsDisplayNames()
        {
            // The checks are independent, and a later match overwrites an earlier one. With the
            // steps from AddOrderSteps, each step holds exactly one of these operations, so the
            // order of the checks never matters there. A step holding none of them keeps its
            // existing DisplayName.
            foreach (OrderStepViewModel orderStepViewModel in Steps)
            {
                if (orderStepViewModel.Operations.Contains(Operation.CollectingData))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelCollecting");
                }
                if (orderStepViewModel.Operations.Contains(Operation.PackagingData))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelPreparing");
                }
                if (orderStepViewModel.Operations.Contains(Operation.EncryptingMediaContent))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelEncrypting");
                }
                if (orderStepViewModel.Operations.Contains(Operation.CreatingLabel))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelCreating");
                }
                if (orderStepViewModel.Operations.Contains(Operation.ReadyToBurn))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelWaiting");
                }
                if (orderStepViewModel.Operations.Contains(Operation.ProcessingByBurnDevice))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelBurning");
                }
                if (orderStepViewModel.Operations.Contains(Operation.SuccessfullyCompleted))
                {
                    orderStepViewModel.DisplayName = Globalization.GetLocalizedString("OrderStepLabelCompleted");
                }
            }
        }

        /// <summary>
        /// Labels the creation date by the difference in calendar days between today and the
        /// creation date, ignoring the time of day. Created at 23:59 yesterday and viewed at 00:01
        /// today gives 1, so "yesterday". Negative differences mean a creation date after today.
        /// Other earlier days of the current or previous calendar week of the current culture are
        /// labelled as this week or last week; any other date falls back to the short date.
        /// </summary>
        private string GetCreationDateText()
        {
            if (Model == null)
            {
                // Without a model there is no creation date, so a localized placeholder is
                // returned; GetCreationTimeText does the same.
                return Globalization.GetLocalizedString("OrderViewCreationNotYet");
            }

            switch ((DateTime.Now.Date - Model.CreatedDate.Date).Days)
            {
                case 0:
                    return Globalization.GetLocalizedString("OrderViewCreationToday");
                case 1:
                    return Globalization.GetLocalizedString("OrderViewCreationYesterday");
                default:
                    var startOfWeek = DateTime.Now.Date.AddDays(-(((int)DateTime.Now.DayOfWeek - (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
                    if (Model.CreatedDate.Date >= startOfWeek && Model.CreatedDate.Date < DateTime.Now.Date)
                    {
                        return Globalization.GetLocalizedString("OrderViewCreationThisWeek");
                    }
                    if (Model.CreatedDate.Date >= startOfWeek.AddDays(-7) && Model.CreatedDate.Date < startOfWeek)
                    {
                        return Globalization.GetLocalizedString("OrderViewCreationLastWeek");
                    }
                    return Model.CreatedDate.ToShortDateString();
            }
        }

        private string GetCreationTimeText()
        {
            if (Model == null)
            {
                return Globalization.GetLocalizedString("OrderViewCreationNotYet");
            }

            return Model.CreatedDate.ToShortTimeString();
        }

        /// <summary>
        /// Does nothing when no timer exists. Otherwise it stops the timer, detaches the handler
        /// and drops the reference, so the next CollectingData status build creates a fresh timer.
        /// </summary>
        private void StopTimeoutTextTimer()
        {
            if (TimeoutTextTimer != null)
            {
                TimeoutTextTimer.Stop();
                TimeoutTextTimer.Tick -= TimeoutTextTimerTick;
                TimeoutTextTimer = null;
            }
        }

        /// <summary>
        /// Builds the status line from two parts: a localized text for the current Operation and,
        /// for paused, failed or aborted states, a localized suffix, joined by a space. Operations
        /// without a case leave the first part empty. The call also has side effects: for
        /// CollectingData on a non-backup medium it starts the countdown timer, and for
        /// DataCollected it stops it.
        /// </summary>
        private string GetCurrentStatusText()
        {
            var result = string.Empty;

            switch (Operation)
            {
                case Operation.Idle:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionIdle");
                    break;
                case Operation.CollectingData:
                    if (Model.MediumType.IsBackupMedium == false)
                    {
                        // Only one timer exists at a time; the calls made from its own tick find
                        // it and reuse it.
                        if (TimeoutTextTimer == null)
                        {
                            TimeoutTextTimer = new DispatcherTimer();
                            TimeoutTextTimer.Interval = TimeSpan.FromMilliseconds(500);
                            TimeoutTextTimer.Tick += TimeoutTextTimerTick;
                            TimeoutTextTimer.Start();
                        }

                        // With no receive time yet, the count is 0, which shows the plain
                        // receiving text.
                        var secondsRunning = Model.LastDataReceivedAt.HasValue ? (int)(DateTime.Now - Model.LastDataReceivedAt.Value).TotalSeconds : 0;
                        // For the first moments after data arrives, while the count is at most 1,
                        // the plain receiving text is shown; after that the remaining timeout is
                        // counted down.
                        if ((secondsRunning > 1) && (Model.MediumType.IsBackupMedium == false))
                        {
                            // Example with TimeoutInSecs 30: after 5 seconds, timeoutLeft is 26
                            // and the text shows 25. At 30 seconds it shows 0. At 31 seconds
                            // timeoutLeft is 0, so the timeout text replaces the countdown.
                            var timeoutLeft = Model.TimeoutInSecs + 1 - secondsRunning;
                            if (timeoutLeft >= 1)
                            {
                                // The running label comes first, then the number, then the seconds
                                // label; any spacing must be part of the localized fragments.
                                result = String.Format("{1}{0}{2}", (Model.TimeoutInSecs - secondsRunning),
                                                                     Globalization.GetLocalizedString("OrderStepCurrentActionTimeoutRunning"), 
                                                                     Globalization.GetLocalizedString("OrderStepCurrentActionTimeoutSeconds"));
                            }
                            else
                            {
                                result = Globalization.GetLocalizedString("OrderStepCurrentActionTimeout");
                            }
                        }
                        else
                        {
                            result = Globalization.GetLocalizedString("OrderStepCurrentActionReceivingData");
                        }
                    }
                    else
                    {
                        // Backup media never show a countdown and only report that data is being
                        // received.
                        result = Globalization.GetLocalizedString("OrderStepCurrentActionReceivingData");
                    }
                    break;
                case Operation.DataCollected:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionDataReceived");
                    // Data collection has ended, so the countdown timer is no longer needed.
                    StopTimeoutTextTimer();
                    break;
                case Operation.PackagingData:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionSplittingData");
                    break;
                case Operation.DataPackaged:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionDataSplitted");
                    break;
                case Operation.CompilingMediaContent:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionCreatingMedia");
                    break;
                case Operation.MediaContentCompiled:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionMediaCreated");
                    break;
                case Operation.EncryptingMediaContent:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionEncryptingMedia");
                    break;
                case Operation.MediaContentEncrypted:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionMediaEncrypted");
                    break;
                case Operation.CreatingLabel:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionCreatingLabel");
                    break;
                case Operation.LabelCreated:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionLabelCreated");
                    break;
                case Operation.ReadyToBurn:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionWaitingForSubmission");
                    break;
                case Operation.ProcessingByBurnDevice:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionBeingProcessed");
                    break;
                case Operation.ProcessedByBurnDevice:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionWasProcessed");
                    break;
                case Operation.SuccessfullyCompleted:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionCompleted");
                    break;
                case Operation.Abortable:
                    result = Globalization.GetLocalizedString("OrderStepCurrentActionAbortable");
                    break;
            }

            // Pausing and Paused share a suffix, as do both failure states and the three abort
            // states; every other state adds nothing.
            var extraText = string.Empty;
            switch (State)
            {
                case OrderState.Paused:
                case OrderState.Pausing:
                    extraText = Globalization.GetLocalizedString("OrderStepOrderStatePaused");
                    break;
                case OrderState.Failed:
                case OrderState.FailedPartially:
                    extraText = Globalization.GetLocalizedString("OrderStepOrderStateFailed");
                    break;
                case OrderState.Aborted:
                case OrderState.Aborting:
                case OrderState.AbortingFromPause:
                    extraText = Globalization.GetLocalizedString("OrderStepOrderStateCancelled");
                    break;
            }

            // Without a suffix, no trailing space is added.
            if (string.IsNullOrEmpty(extraText))
            {
                return String.Format("{0}", result);
            }

            return String.Format("{0} {1}", result, extraText);
        }


        /// <summary>
        /// Copies a changed model property into the matching view-model property, matched by its
        /// name as a string. The State, Operation and Priority setters write back to the model only
        /// when the model value differs, which is not the case when called from here, so the update
        /// does not loop. FillLevel is recomputed on size, SOP count and receive-time changes,
        /// always against the medium size captured in the constructor.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "TotalDataSize":
                    {
                        TotalDataSize = Model.TotalDataSize;
                        FillLevel = (TotalDataSize*100)/(SizeOfBackupMediumInBytes);
                    }
                    break;
                case "TotalSopCount":
                    {
                        TotalSopCount = Model.TotalSopCount;
                        FillLevel = (TotalDataSize*100)/(SizeOfBackupMediumInBytes);

                    }
                    break;
                case "LastDataReceivedAt":
                    {
                        LastDataReceivedAt = Model.LastDataReceivedAt;
                        FillLevel = (TotalDataSize * 100) / (SizeOfBackupMediumInBytes);
                    }
                    break;
                case "StateOrd":
                    {
                        // Runs the same side effects as a user action: status text, brushes,
                        // HistoryState and the keep-visible timer.
                        State = (OrderState)Model.StateOrd;
                    }
                    break;
                case "CurrentOperationOrd":
                    {
                        Operation = (Operation) Model.CurrentOperationOrd;
                    }
                    break;
                case "MediumType":
                    {
                        MediumType = Model.MediumType;
                    }
                    break;
                case "PriorityOrd":
                    {
                        // Goes straight to Priority, which also refreshes the owning list's
                        // running-orders queue so it re-sorts.
                        Priority = (Priority) Model.PriorityOrd;
                    }
                    break;
                case "PatientName":
                    {
                        ContentDescription = Model.PatientName;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the progress steps in display order; each step groups an operation with its
        /// completed counterpart, so one step covers both phases. The encryption step is added only
        /// when a model exists and is encrypted, so the list has six or seven steps. It runs from
        /// the constructors before GetStepsDisplayNames assigns the names.
        /// </summary>
        protected virtual void AddOrderSteps()
        {
            OrderStepViewModel step = null;

            step = new OrderStepViewModel()
                       {
                           Order = this,
                       };
            step.Operations.Add(Operation.CollectingData);
            step.Operations.Add(Operation.DataCollected);
            Steps.Add(step);


            step = new OrderStepViewModel()
            {
                Order = this,
            };
            step.Operations.Add(Operation.PackagingData);
            step.Operations.Add(Operation.DataPackaged);
            step.Operations.Add(Operation.CompilingMediaContent);
            step.Operations.Add(Operation.MediaContentCompiled);
            Steps.Add(step);

            if ((Model != null) && Model.IsEncrypted)
            {
                step = new OrderStepViewModel()
                {
                    Order = this,
                };
                step.Operations.Add(Operation.EncryptingMediaContent);
                step.Operations.Add(Operation.MediaContentEncrypted);
                Steps.Add(step);
            }

            step = new OrderStepViewModel()
                       {
                           Order = this,
                       };
            step.Operations.Add(Operation.CreatingLabel);
            step.Operations.Add(Operation.LabelCreated);
            Steps.Add(step);

            // The waiting and completed steps each hold a single operation and have no info
            // button.
            step = new OrderStepViewModel()
            {
                Order = this,
                HasInfoButton = false,
            };
            step.Operations.Add(Operation.ReadyToBurn);
            Steps.Add(step);

            step = new OrderStepViewModel()
                       {
                           Order = this,
                       };
            step.Operations.Add(Operation.ProcessingByBurnDevice);
            step.Operations.Add(Operation.ProcessedByBurnDevice);
            Steps.Add(step);

            step = new OrderStepViewModel()
            {
                Order = this,
                HasInfoButton = false,
            };
            step.Operations.Add(Operation.SuccessfullyCompleted);
            Steps.Add(step);
        }

        #endregion
        #region Delegated Commands

        /// <summary>
        /// Acts only while the model allows toggling. InProgress becomes Pausing and Paused becomes
        /// Replay; the State setter writes the value to the model and swaps the pause button brush.
        /// Any other state is left unchanged, even when toggling is allowed.
        /// </summary>
        public void TogglePausedState()
        {
            if (Model.CanTogglePausedState)
            {
                if (State == OrderState.InProgress)
                {
                    State = OrderState.Pausing;
                }
                else if (State == OrderState.Paused)
                {
                    State = OrderState.Replay;
                }
            }
        }

        /// <summary>
        /// Asks for confirmation in a modal message box and moves to Aborting only on OK; Cancel or
        /// closing the box leaves the order as it is.
        /// </summary>
        public void Abort()
        {
            if (Model.CanAbort)
            {
                if (MessageBox.Show(Globalization.GetLocalizedString("OrderViewAbortQuestion"), Globalization.GetLocalizedString("OrderViewAbortQuestionTitle"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    State = OrderState.Aborting;
                }
            }
        }

        /// <summary>
        /// The Retry state is written to the model by the State setter and counts as Pending in
        /// HistoryState.
        /// </summary>
        public void Retry()
        {
            if (Model.CanRetry)
            {
                State = OrderState.Retry;
            }
        }

        /// <summary>
        /// Shows the order as being burned at once; the Operation setter also writes
        /// ProcessingByBurnDevice to the model. The raised flag is consumed by the first read of
        /// WantsToJumpOver.
        /// </summary>
        public void JumpOver()
        {
            if (Model.CanJumpOver)
            {
                Operation = Operation.ProcessingByBurnDevice;
                WantsToJumpOver = true;
            }
        }
        #endregion
        #region Fields

        private string _ContentDescription;
        private string _Identifier;
        private string _MediumTypeName;
        private string _CurrentStatusText;
        private long _TotalDataSize;
        private DateTime? _LastDataReceivedAt;
        private string _LastDataReceivedAtText;
        private OrderState _State;
        private Operation _CurrentOperation;
        private int _TimeOutInSecs;
        private string _TotalDataSizeFormated;
        private MediumType _MediumType;
        private int _ImageCount;
        private bool _IsHidden;
        private int _PriorityOrd;
        private Priority _Priority;
        private string _CreationDateText;
        private string _CreationTimeText;
        private Brush _StatusColorBrush;
        private double _FillLevel;

        /// <summary>
        /// Capacity of the medium in bytes, fixed at construction; it is the divisor in every
        /// FillLevel computation.
        /// </summary>
        private long SizeOfBackupMediumInBytes { get; set; }

        #endregion
        #region Public Properties
        private OrderListViewModel OrderListViewModel { get; set; }
        public EnvironmentViewModel EnvironmentViewModel { get; private set; }
        public string ContentDescription
        {
            get { return _ContentDescription; }
            set
            {
                if (value != _ContentDescription)
                {
                    _ContentDescription = value;
                    OnPropertyChanged("ContentDescription");
                }
            }
        }

        /// <summary>
        /// Exists only while a non-backup order is collecting data; null otherwise.
        /// </summary>
        private DispatcherTimer TimeoutTextTimer { get; set; }
        public string Identifier
        {
            get { return _Identifier; }
            set
            {
                if (value != _Identifier)
                {
                    _Identifier = value;
                    OnPropertyChanged("Identifier");
                }
            }
        }

        public string MediumTypeName
        {
            get { return _MediumTypeName; }
            set
            {
                if (value != _MediumTypeName)
                {
                    _MediumTypeName = value;
                    OnPropertyChanged("MediumTypeName");
                }
            }
        }
  
        public string CurrentStatusText
        {
            get { return _CurrentStatusText; }
            set
            {
                if (value != _CurrentStatusText)
                {
                    _CurrentStatusText = value;
                    OnPropertyChanged("CurrentStatusText");
                }
            }
        }

        /// <summary>
        /// Created when an order reaches a final state recently enough; it ticks once and is then
        /// discarded.
        /// </summary>
        private DispatcherTimer KeepFinishedOrdersVisibleTimer { get; set; }

        /// <summary>
        /// Runs once after the configured visible time. It lifts the forced visibility and raises
        /// State changed so anything bound to State re-evaluates. It then stops and discards the
        /// timer, so a later final state can create a new one.
        /// </summary>
        void KeepFinishedOrdersVisibleTimer_Tick(object sender, EventArgs e)
        {

            ForceOrderVisibleInList = false;
            OnPropertyChanged("State"); //Run all needed updates
            KeepFinishedOrdersVisibleTimer.Stop();
            KeepFinishedOrdersVisibleTimer.Tick -= KeepFinishedOrdersVisibleTimer_Tick;
            KeepFinishedOrdersVisibleTimer = null;
        }

        /// <summary>
        /// Writes the new value to the model only when it differs, which lets
        /// OnModelPropertyChanged call this setter without looping. It then rebuilds the status
        /// text, which reads State, so the field must be set first. Next it picks a translucent
        /// status brush, swaps the pause button brush and maps the state to a HistoryState keyword.
        /// For final states it starts the keep-visible timer.
        /// </summary>
        public OrderState State
        {
            get { return _State;}
            set
            {
                if (value != _State)
                {
                    _State = value;

                    if (Model.StateOrd != (int)value)
                    Model.StateOrd = (int)value;
                    OnPropertyChanged("State");

                    CurrentStatusText = GetCurrentStatusText();

                    switch (value)
                    {
                        case OrderState.Pausing:
                        case OrderState.Paused:
                            StatusColorBrush = new SolidColorBrush(Colors.Blue){Opacity = 0.07};;
                            break;
                        case OrderState.SuccessfullyCompleted:
                            StatusColorBrush = new SolidColorBrush(Colors.Green){Opacity = 0.2};;
                            break;
                        case OrderState.Failed:
                        case OrderState.FailedPartially:
                        case OrderState.Aborting:
                        case OrderState.AbortingFromPause:
                        case OrderState.Aborted:
                            StatusColorBrush = new SolidColorBrush(Colors.Red){Opacity = 0.07};;
                            break;
                        default:
                            StatusColorBrush = null;
                            break;
                    }

                    // While pausing or paused, the button gets the play brush, otherwise the pause
                    // brush. If the resource is missing, TryFindResource yields null and the
                    // button has no brush.
                    if (value == OrderState.Pausing || value == OrderState.Paused)
                    {
                        PauseButtonBrush = Application.Current.TryFindResource("PlayButtonBrush") as Brush;
                    }
                    else
                    {
                        PauseButtonBrush = Application.Current.TryFindResource("PauseButtonBrush") as Brush;
                    }

                    // A state not listed here leaves HistoryState at its previous value.
                    switch (value)
                    {
                        case OrderState.Pausing:
                        case OrderState.Paused:
                        case OrderState.InProgress:
                        case OrderState.Replay:
                        case OrderState.Retry:
                            HistoryState = "Pending";
                            break;
                        case OrderState.SuccessfullyCompleted:
                            HistoryState = "Successfull";
                            break;
                        case OrderState.Failed:
                        case OrderState.FailedPartially:
                            HistoryState = "Failed";
                            break;
                        case OrderState.Aborting:
                        case OrderState.AbortingFromPause:
                        case OrderState.Aborted:
                            HistoryState = "Aborted";
                            break;
                    }
                    
                    switch (value)
                    {
                        case OrderState.SuccessfullyCompleted:
                        case OrderState.Failed:
                        case OrderState.FailedPartially:
                        case OrderState.Aborted:

                            // A negative setting is clamped to 0, which turns the keep-visible
                            // feature off.
                            int visibleTime = Math.Max(0, Settings.Default.ForceOrdersVisibleInMinutes);

                            if (visibleTime > 0)
                            {
                                // Only orders modified within the window are kept visible. With 10
                                // minutes, an order modified 3 minutes ago is kept and one
                                // modified 15 minutes ago is not. The timer then runs the full
                                // configured interval from now, not what remains of the window.
                                if (Model.LastModifiedDate > DateTime.Now.AddMinutes(-visibleTime))
                                {
                                    if (KeepFinishedOrdersVisibleTimer == null)
                                    {
                                        // Bound to the application dispatcher, so Tick runs on the
                                        // UI thread.
                                        KeepFinishedOrdersVisibleTimer =
                                            new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher);
                                        KeepFinishedOrdersVisibleTimer.Interval = TimeSpan.FromMinutes(visibleTime);
                                        KeepFinishedOrdersVisibleTimer.Tick += KeepFinishedOrdersVisibleTimer_Tick;
                                       
                                    }
                                    KeepFinishedOrdersVisibleTimer.Start();
                                    ForceOrderVisibleInList = true;
                                }
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the operation to the model when it differs and rebuilds the status text, which
        /// may start or stop the countdown timer.
        /// </summary>
        public Operation Operation
        {
            get { return _CurrentOperation; }
            set
            {
                if (value != _CurrentOperation)
                {
                    _CurrentOperation = value;

                    if ((int)value != Model.CurrentOperationOrd)
                    {
                        Model.CurrentOperationOrd = (int)value;
                    }
                    OnPropertyChanged("Operation");

                    CurrentStatusText = GetCurrentStatusText();
                }
            }
        }

        /// <summary>
        /// Besides writing back to the model, refreshes the owning list's RunningOrdersQueue view
        /// so the order is re-sorted. OrderListViewModel must therefore be assigned before the
        /// first priority change.
        /// </summary>
        public Priority Priority
        {
            get { return _Priority; }
            set
            {
                if (value != _Priority)
                {
                    _Priority = value;
                    if ((int)value != Model.PriorityOrd)
                    {
                        Model.PriorityOrd = (int)value;
                    }

                    OnPropertyChanged("Priority");

                    OrderListViewModel.RunningOrdersQueue.Refresh();
                }
            }
        }

        /// <summary>
        /// Also notifies TotalDataSizeInMb, since that value is computed from this one, and
        /// reformats the display text.
        /// </summary>
        public long TotalDataSize
        {
            get { return _TotalDataSize; }
            set
            {
                if (value != _TotalDataSize)
                {
                    _TotalDataSize = value;
                    OnPropertyChanged("TotalDataSize");
                    OnPropertyChanged("TotalDataSizeInMb");

                    TotalDataSizeFormated = BytesFormater.FormatBytes(value);
                 }
            }
        }

        /// <summary>
        /// Whole megabytes, truncated by integer division: 1,572,864 bytes give 1.
        /// </summary>
        public int TotalDataSizeInMb
        {
            get
            {
                return (int)((_TotalDataSize / 1024) / 1024);
            }
        }

        public string TotalDataSizeFormated
        {
            get { return _TotalDataSizeFormated;}
            private set
            {
                if (value != _TotalDataSizeFormated)
                {
                     _TotalDataSizeFormated = value;
                     OnPropertyChanged("TotalDataSizeFormated");
                }
            }
        }

        private int _TotalSopCount;
        public int TotalSopCount
        {
            get { return _TotalSopCount; }
            private set
            {
                if (value != _TotalSopCount)
                {
                    _TotalSopCount = value;
                    OnPropertyChanged("TotalSopCount");
                }
            }
        }

        private string _HistoryState;


        /// <summary>
        /// Also refreshes the text form, which is empty when no time is known.
        /// </summary>
        public DateTime? LastDataReceivedAt
        {
            get { return _LastDataReceivedAt; }
            set
            {
                if (value != _LastDataReceivedAt)
                {
                    _LastDataReceivedAt = value;
                    OnPropertyChanged("LastDataReceivedAt");

                    LastDataReceivedAtText = (value.HasValue) ? value.Value.ToLongTimeString() : string.Empty;
                }
            }
        }

        public int MediumSizeInMb
        {
            get { return 999999; }
        }

        public string LastDataReceivedAtText
        {
            get
            {
                return _LastDataReceivedAtText;
            }
            private set
            {
                if (value != _LastDataReceivedAtText)
                {
                    _LastDataReceivedAtText = value;
                    OnPropertyChanged("LastDataReceivedAtText");

                }
            }
        }

        public int TimeOutInSecs
        {
            get { return _TimeOutInSecs; }
            private set
            {
                if (value != _TimeOutInSecs)
                {
                    _TimeOutInSecs = value;
                    OnPropertyChanged("TimeOutInSecs");

                }
            }
        }

        public ObservableCollection<OrderStepViewModel> Steps { get; private set; }

        public MediumType MediumType
        {
            get { return _MediumType; }
            set
            {
                if (value != _MediumType)
                {
                    _MediumType = value;
                    OnPropertyChanged("MediumType");
                }
            }
        }

        public int ImageCount
        {
            get { return _ImageCount; }
            set
            {
                if (value != _ImageCount)
                {
                    _ImageCount = value;
                    OnPropertyChanged("ImageCount");
                }
            }
        }

        /// <summary>
        /// Percentage of the medium's capacity; it holds whole numbers only, because it is computed
        /// by long division.
        /// </summary>
        public double FillLevel
        {
            get { return _FillLevel; }
            set
            {
                if (value != _FillLevel)
                {
                    _FillLevel = value;
                    OnPropertyChanged("FillLevel");
                }
            }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                if (value != _IsHidden)
                {
                    _IsHidden = value;
                    OnPropertyChanged("IsHidden");
                }
            }
        }

        /// <summary>
        /// Numeric form of the priority. Setting it also sets Priority, which writes back to the
        /// model and refreshes the running-orders queue.
        /// </summary>
        public int PriorityOrd
        {
            get { return _PriorityOrd; }
            set
            {
                if (value != _PriorityOrd)
                {
                     _PriorityOrd = value;
                    Priority = (Priority) value;
                    OnPropertyChanged("PriorityOrd");
                }
            }
        }

        public string CreationDateText
        {
            get { return _CreationDateText; }
            set
            {
                if (value != _CreationDateText)
                {
                    _CreationDateText = value;
                    OnPropertyChanged("CreationDateText");
                }
            }
        }

        public string CreationTimeText
        {
            get { return _CreationTimeText; }
            set
            {
                if (value != _CreationTimeText)
                {
                    _CreationTimeText = value;
                    OnPropertyChanged("CreationTimeText");
                }
            }
        }

        public Brush StatusColorBrush
        {
            get { return _StatusColorBrush; }
            set
            {
                if (value != _StatusColorBrush)
                {
                    _StatusColorBrush = value;
                    OnPropertyChanged("StatusColorBrush");
                }
            }
        }

        private Visibility _PrioritySelectorOpacity;
        public Visibility PrioritySelectorVisibility
        {
            get { return _PrioritySelectorOpacity; }
            set
            {
                if (value != _PrioritySelectorOpacity)
                {
                    _PrioritySelectorOpacity = value;
                    OnPropertyChanged("PrioritySelectorVisibility");
                }
            }
        }

        private bool _IsExpanded;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (value != _IsExpanded)
                {
                    _IsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        private DelegateCommand _IncreasePriorityCommand;
        /// <summary>
        /// Raises the priority one level per call, Low to Medium to High to Highest, then calls
        /// SaveChanges on the owning list's RemoteDatabase so the changed PriorityOrd is stored.
        /// The command is enabled only below Highest, and the Highest case changes nothing.
        /// </summary>
        public DelegateCommand IncreasePriorityCommand
        {
            get
            {
                if (_IncreasePriorityCommand == null)
                {
                    _IncreasePriorityCommand = new DelegateCommand(
                        () =>
                            {
                                switch (Priority)
                                {
                                    case Priority.Low:
                                        Priority = Priority.Medium;
                                        break;
                                    case Priority.Medium:
                                        Priority = Priority.High;
                                        break;
                                    case Priority.High:
                                        Priority = Priority.Highest;
                                        break;
                                    case Priority.Highest:
                                        break;
                                }
                                OrderListViewModel.RemoteDatabase.SaveChanges();
                            },
                        () =>
                        {
                            return Priority < Priority.Highest;
                        });
                }
                return _IncreasePriorityCommand;
            }
        }

        private DelegateCommand _DecreasePriorityCommand;
        /// <summary>
        /// Works like IncreasePriorityCommand in the other direction: one level down per call,
        /// enabled only above Low, saved the same way.
        /// </summary>
        public DelegateCommand DecreasePriorityCommand
        {
            get
            {
                if (_DecreasePriorityCommand == null)
                {
                    _DecreasePriorityCommand = new DelegateCommand(
                        () =>
                        {
                            switch (Priority)
                            {
                                case Priority.Medium:
                                    Priority = Priority.Low;
                                    break;
                                case Priority.High:
                                    Priority = Priority.Medium;
                                    break;
                                case Priority.Highest:
                                    Priority = Priority.High;
                                    break;
                                case Priority.Low:
                                    break;
                            }
                            OrderListViewModel.RemoteDatabase.SaveChanges();
                        },
                        () =>
                        {
                            return Priority > Priority.Low;
                        });
                }
                return _DecreasePriorityCommand;
            }
        }

        private DelegateCommand _AbortCommand;
        /// <summary>
        /// Created on first access and then cached. The enabled check reads CanAbort, and Abort
        /// repeats that check before asking for confirmation.
        /// </summary>
        public DelegateCommand AbortCommand
        {
            get
            {
                if (_AbortCommand == null)
                {
                    _AbortCommand = new DelegateCommand(
                        () =>
                        {
                            Abort();
                        },
                        () =>
                        {
                            return Model.CanAbort;
                        });
                }
                return _AbortCommand;
            }
        }

        private DelegateCommand _TogglePausedCommand;
        /// <summary>
        /// Cached like the other commands. It is enabled by CanTogglePausedState, yet changes only
        /// InProgress and Paused orders.
        /// </summary>
        public DelegateCommand TogglePausedCommand
        {
            get
            {
                if (_TogglePausedCommand == null)
                {
                    _TogglePausedCommand = new DelegateCommand(
                        () =>
                        {
                            TogglePausedState();
                        },
                        () =>
                        {
                            return Model.CanTogglePausedState;
                        });
                }
                return _TogglePausedCommand;
            }
        }

        private DelegateCommand _RetryCommand;
        /// <summary>
        /// Cached like the other commands; both the enabled check and Retry itself read CanRetry.
        /// </summary>
        public DelegateCommand RetryCommand
        {
            get
            {
                if (_RetryCommand == null)
                {
                    _RetryCommand = new DelegateCommand(
                        () =>
                        {
                            Retry();
                        },
                        () =>
                        {
                            return Model.CanRetry;
                        });
                }
                return _RetryCommand;
            }
        }

        private DelegateCommand _JumpOverCommand;
        /// <summary>
        /// Cached like the other commands; both the enabled check and JumpOver itself read
        /// CanJumpOver.
        /// </summary>
        public DelegateCommand JumpOverCommand
        {
            get
            {
                if (_JumpOverCommand == null)
                {
                    _JumpOverCommand = new DelegateCommand(
                        () =>
                        {
                            JumpOver();
                        },
                        () =>
                        {
                            return Model.CanJumpOver;
                        });
                }
                return _JumpOverCommand;
            }
        }

        private Brush _PauseButtonBrush;
        public Brush PauseButtonBrush
        {
            get { return _PauseButtonBrush; }
            set
            {
                if (value != _PauseButtonBrush)
                {
                    _PauseButtonBrush = value;
                    OnPropertyChanged("PauseButtonBrush");
                }
            }
        }

        /// <summary>
        /// Keyword form of State: Pending, Successfull, Failed or Aborted. Only the State setter
        /// assigns it.
        /// </summary>
        public string HistoryState
        {
            get { return _HistoryState; }
            set
            {
                if (value != _HistoryState)
                {
                    _HistoryState = value;
                    OnPropertyChanged("HistoryState");
                }
            }
        }

        private bool _WantstoJumpOver;
        /// <summary>
        /// Read-once flag: a true value is returned exactly once and is then cleared without
        /// notification, so later reads are false until JumpOver sets it again. Any read, including
        /// one by a binding, consumes it.
        /// </summary>
        public bool WantsToJumpOver
        {
            get
            {
                if (_WantstoJumpOver)
                {
                    _WantstoJumpOver = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value != _WantstoJumpOver)
                {
                    _WantstoJumpOver = value;
                    OnPropertyChanged("WantsToJumpOver");
                }
            }
        }

        private bool _ForceOrderVisibleInList;
        /// <summary>
        /// True while the keep-visible timer runs after a final state; the timer's tick clears it.
        /// </summary>
        public bool ForceOrderVisibleInList
        {
            get { return _ForceOrderVisibleInList; }
            set
            {
                if (value != _ForceOrderVisibleInList)
                {
                    _ForceOrderVisibleInList = value;
                    OnPropertyChanged("ForceOrderVisibleInList");
                }
            }
        }
        #endregion
        #region Factory methods

        /// <summary>
        /// Creates an appropriate OrderViewModel derivative based on the given Order's MediumType.MediumTypeEnum.
        /// </summary>
        /// <param name="order">The Order-Entity.</param>
        /// <param name="orderList">The OrderListViewModel containing and serving this OrderViewModel.</param>
        /// <returns>An instance of a derivative of OrderViewModel that matches the order's MediumTypeEnum.</returns>
        /// <exception cref="ArgumentNullException">
        /// If order is null.
        /// If orderList is null.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// If the MediumType.EntityType of the given Order-Entity is not supported.
        /// </exception>
        /// <exception cref="InvalidOperationException">Occours if order.MediumType is null.</exception>
        public static OrderViewModel CreateViewModel(Order order, OrderListViewModel orderList)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // Checked before the name matching below, which needs MediumType to exist.
            if (order.MediumType == null)
            {
                throw new InvalidOperationException("Order.MediumType must be assigned to resolve appropriate OrderViewModel type.");
            }

            if (orderList == null)
            {
                throw new ArgumentNullException("orderList");
            }

            // The subclass is chosen by a case-insensitive substring test on the medium type name,
            // in the order patient, collection, backup, and the first match wins. A name
            // containing both "patient" and "backup" therefore yields a
            // PatientMediumOrderViewModel.
            if (order.MediumType.Name.ToLower().Contains("patient"))
            {
                return new PatientMediumOrderViewModel(order, orderList);
            }
            

            if (order.MediumType.Name.ToLower().Contains("collection"))
            {
                return new CollectionMediumOrderViewModel(order, orderList);
            }

            if (order.MediumType.Name.ToLower().Contains("backup"))
            {
                return new BackupMediumOrderViewModel(order, orderList);
            }



            // Reached only when the name contains none of the three words.
            throw new NotSupportedException(string.Format("Order.MediumType of type: {0} is not supported.", order.MediumType.GetType()));
        }
        #endregion
    }
}
