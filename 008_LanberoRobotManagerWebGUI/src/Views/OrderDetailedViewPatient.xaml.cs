/*
 * Code-behind for the patient part of an order's detail view. Once DataContext becomes an
 * OrderViewModel with a Model, the view listens to that model's PropertyChanged. A change to
 * StateOrd or CurrentOperationOrd then makes WPF re-query every command's CanExecute, so buttons
 * enable or disable as the order moves on. The view also shows or hides extra content with an
 * expander and clears its fixed size on load.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Lanbero.RobotManager.WebGUI.ViewModels;
using System.ComponentModel;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using System.Windows.Threading;
using System.Timers;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public partial class OrderDetailedViewPatient : UserControl
    {
        #region Contruction / Initialization

        public OrderDetailedViewPatient()
        {
            this.InitializeComponent();
            // Subscribing in the constructor means the first DataContext assignment is caught as
            // well.
            this.DataContextChanged += NewDataContext;
        }

        /// <summary>
        /// Event handler that is being called when data context of user element is changed.
        /// </summary>
        /// <param name="sender">Object from which the event is sent</param>
        /// <param name="e">Event-related arguments</param>
        void NewDataContext(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Contexts that are not an OrderViewModel, and view models whose Model is null, are
            // ignored.
            var oldViewModel = e.OldValue as OrderViewModel;
            if (oldViewModel != null && oldViewModel.Model != null)
                oldViewModel.Model.PropertyChanged -= OrderPropertyChanged;
            var viewModel = e.NewValue as OrderViewModel;
            if (viewModel != null)
                if (viewModel.Model != null)
                    viewModel.Model.PropertyChanged += OrderPropertyChanged;
        }

        void OrderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model changes made outside user input do not make WPF re-evaluate commands on their
            // own. InvalidateRequerySuggested forces that re-evaluation. All other property names
            // are ignored.
            switch(e.PropertyName)
            {
                case "StateOrd":
                    CommandManager.InvalidateRequerySuggested();
                    break;
                case "CurrentOperationOrd":
                    CommandManager.InvalidateRequerySuggested();
                    break;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Allow the control to adjust to the size of the window            
            this.ClearValue(WidthProperty);
            this.ClearValue(HeightProperty);
        }

        /// <summary>
        /// Event handler that is being called when selection in expandable list is done, i.e. when expansion of
        /// list element is started.
        /// </summary>
        /// <param name="sender">Object from which the event is sent</param>
        /// <param name="e">Event-related arguments</param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Collapsed takes no layout space, unlike Hidden, so the content uses no room while
            // the expander is closed.
            ExpandedContent.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Event handler that is being called when selection in expandable list is cancelled, i.e. when expansion of
        /// list element is stopped.
        /// </summary>
        /// <param name="sender">Object from which the event is sent</param>
        /// <param name="e">Event-related arguments</param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            ExpandedContent.Visibility = Visibility.Collapsed;
        }

        #endregion    
    }
}
