/*
 * Maps a robot order's state and current operation onto how a single step looks in the display.
 * The step holds its own set of operations. A change to that set, a new Order, or a change to the
 * order model's StateOrd or CurrentOperationOrd reruns Update, which sets the background brush,
 * info-button visibility and opacity together. Brushes are looked up once from application
 * resources, with fixed colours as fallback. Setters raise change notifications only when the
 * value actually differs.
 */
using Lanbero.RobotManager.Server.Entities;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class OrderStepViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once in the constructor and then only read by Update, so replacing a resource
        /// later does not change existing steps.
        /// </summary>
        private Brush DefaultBrush { get; set; }
        private Brush InProgressBrush { get; set; }
        private Brush CompletedBrush { get; set; }
        private Brush FailedBrush { get; set; }
        private Brush AbortedBrush { get; set; }
        private Brush PausedBrush { get; set; }

        public OrderStepViewModel()
        {
            // The setter does not rerun Update, so a later change takes effect only at the next
            // Update.
            HasInfoButton = true;
            Operations = new ObservableCollection<Operation>();
            // Adding, removing or clearing operations reruns Update; the constructor itself never
            // calls it.
            Operations.CollectionChanged += (sender, e) => Update();
            // TryFindResource gives null for a missing key, and the as-cast gives null for a
            // non-brush value; either way the fixed colour is used.
            DefaultBrush = RobotManagerApp.Current.TryFindResource("DefaultBrush") as Brush
                ?? new SolidColorBrush(Colors.LightGray);
            InProgressBrush = RobotManagerApp.Current.TryFindResource("InProgressBrush") as Brush
                ?? new SolidColorBrush(Colors.Navy);
            CompletedBrush = RobotManagerApp.Current.TryFindResource("CompletedBrush") as Brush
                ?? new SolidColorBrush(Colors.Green);
            FailedBrush = RobotManagerApp.Current.TryFindResource("FailedBrush") as Brush
                ?? new SolidColorBrush(Colors.Red);
            AbortedBrush = RobotManagerApp.Current.TryFindResource("AbortedBrush") as Brush
                ?? new SolidColorBrush(Colors.Red);
            PausedBrush = RobotManagerApp.Current.TryFindResource("PausedBrush") as Brush
                ?? new SolidColorBrush(Colors.Yellow);
            BackgroundBrush = DefaultBrush;
        }

        private void Update()
        {
            // Without an order or operations, the step cannot be placed relative to the current
            // operation, so it shows neutral with no info button; Opacity is left as it was.
            if (Order == null || Operations.Count == 0)
            {
                BackgroundBrush = DefaultBrush;
                InfoButtonVisibility = Visibility.Collapsed;
                return;
            }
            // A step counts as passed when even its highest operation is below the current one:
            // operations {2, 3} with current 6 give 3 < 6, true; with current 3 the result is
            // false and the next check matches instead.
            var isPreviousStepIsFocused = (int)Operations.Max() < Order.Model.CurrentOperationOrd;
            // Both flags are never true together, because containing the current operation makes
            // the maximum at least that value.
            var isCurrentStepIsFocused = Operations.Contains((Operation)Order.Model.CurrentOperationOrd);
            // State 130 overrides everything, even for steps not yet reached; otherwise only the
            // current step reflects the state: 30, 40 and 20 pick their brushes, 10 keeps the
            // existing brush, and any other value picks the failed brush.
            if (Order.Model.StateOrd == 130) BackgroundBrush = AbortedBrush;
            else
                if (isCurrentStepIsFocused)
                    if (Order.Model.StateOrd == 30) BackgroundBrush = InProgressBrush;
                    else if (Order.Model.StateOrd == 40) BackgroundBrush = CompletedBrush;
                    else if (Order.Model.StateOrd == 20) BackgroundBrush = PausedBrush;
                    else if (Order.Model.StateOrd == 10) BackgroundBrush = BackgroundBrush;
                    else BackgroundBrush = FailedBrush;
                else
                    if (isPreviousStepIsFocused) BackgroundBrush = CompletedBrush;
                    else BackgroundBrush = DefaultBrush;
            // show/hide operation info button
            if (HasInfoButton)
                InfoButtonVisibility = isPreviousStepIsFocused || isCurrentStepIsFocused ?
                    Visibility.Visible : Visibility.Collapsed;
            else InfoButtonVisibility = Visibility.Collapsed;
            // Passed and current steps are fully opaque, and steps not yet reached are dimmed to
            // 0.3, whatever the state.
            Opacity = isPreviousStepIsFocused || isCurrentStepIsFocused ? 1 : 0.3;
        }

        /// <summary>
        /// Only these two model properties affect the step's look, so other notifications are
        /// ignored.
        /// </summary>
        private void OrderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StateOrd":
                    Update();
                    break;
                case "CurrentOperationOrd":
                    Update();
                    break;
            }
        }

        /// <summary>
        /// The private setter keeps this instance, so the constructor's CollectionChanged
        /// subscription stays attached.
        /// </summary>
        public ObservableCollection<Operation> Operations { get; private set; }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        private OrderViewModel _Order;
        public OrderViewModel Order
        {
            get { return _Order; }
            set
            {
                if (value != _Order)
                {
                    // Detaching first stops a reassigned step from reacting to the previous
                    // order's changes.
                    if (_Order != null) _Order.Model.PropertyChanged -= OrderPropertyChanged;
                    _Order = value;
                    if (value != null) value.Model.PropertyChanged += OrderPropertyChanged;
                    // Recomputes at once, since the new order may already be in any state.
                    Update();
                }
            }
        }

        private bool _HasInfoButton;
        public bool HasInfoButton
        {
            get { return _HasInfoButton; }
            set
            {
                if (value != _HasInfoButton)
                {
                    _HasInfoButton = value;
                    OnPropertyChanged("HasInfoButton");
                }
            }
        }

        private Visibility _InfoButtonVisibility;
        public Visibility InfoButtonVisibility
        {
            get { return _InfoButtonVisibility; }
            set
            {
                if (value != _InfoButtonVisibility)
                {
                    _InfoButtonVisibility = value;
                    OnPropertyChanged("InfoButtonVisibility");
                }
            }
        }

        private Brush _BackgroundBrush;
        public Brush BackgroundBrush
        {
            get { return _BackgroundBrush; }
            set
            {
                if (value != _BackgroundBrush)
                {
                    _BackgroundBrush = value;
                    OnPropertyChanged("BackgroundBrush");
                }
            }
        }

        private double _Opacity;
        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                // Exact comparison holds here because Update only assigns the literals 1 and 0.3.
                if (value != _Opacity)
                {
                    _Opacity = value;
                    OnPropertyChanged("Opacity");
                }
            }
        }
    }
}
