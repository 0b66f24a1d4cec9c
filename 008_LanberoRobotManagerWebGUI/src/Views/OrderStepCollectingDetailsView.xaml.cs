/*
 * Details view for the data-collection step. When its DataContext changes, it keeps the
 * OrderStepViewModel, that step's order view model and the underlying Order, and subscribes to the
 * order's PropertyChanged. Changes of the current operation or the order state recompute a status
 * text, which is stored in Tag. A button opens the order's received-data directory in Explorer, or
 * shows a message if that directory is missing.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;

    using Lanbero.Library;
    using Lanbero.RobotManager.WebGUI.ViewModels;
    using Lanbero.RobotManager.WebGUI.DataServiceProxy;

    public partial class OrderStepCollectingDetailsView : UserControl
    {
        #region Constructors

        public OrderStepCollectingDetailsView()
        {
            InitializeComponent();

            DataContextChanged += new DependencyPropertyChangedEventHandler(NewDataContext);
        }

        #endregion

        #region Properities

        private OrderStepViewModel OrderStepViewModel { get; set; }
        private OrderViewModel OrderViewModel { get; set; }
        private Order Order { get; set; }

        #endregion

        #region New data context handling

        /// <summary>
        /// Expects the new DataContext to be an OrderStepViewModel whose order has a model, since
        /// any other value makes the following lines throw. Each change of DataContext subscribes
        /// once more, to the newly bound order.
        /// </summary>
        private void NewDataContext(object sender, DependencyPropertyChangedEventArgs e)
        {
            // stop listening to the previously bound order
            if (Order != null)
            {
                Order.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OrderPropertyChanged);
            }

            // save all parameters
            OrderStepViewModel = e.NewValue as OrderStepViewModel;
            OrderViewModel = OrderStepViewModel.Order;
            Order = OrderViewModel.Model;

            // To be notified, that order is changed
            Order.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OrderPropertyChanged);
        }

        #endregion

        #region Switching between the states

        private void OrderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentOperationOrd":
                case "StateOrd":
                    UpdateStatusText();
                    break;
                default:
                    return;
            }
        }

        #endregion

        private void UpdateStatusText()
        {
            // An ordinal above 20 counts as collection finished. At exactly 20 the text depends on
            // how recently data arrived, and below 20 Tag keeps its previous value.
            if (Order.CurrentOperationOrd > 20)
            {
                Tag = "all data received";
            }
            else if (Order.CurrentOperationOrd == 20)
            {
                // LastDataReceivedAt must have a value here. Example: with data last received at
                // 10:00:00, at 10:00:03 more than two seconds have passed and the text becomes
                // waiting for timeout, while at 10:00:01 it stays receiving data.
                if (DateTime.Now > Order.LastDataReceivedAt.Value.AddSeconds(2))
                {
                    Tag = "waiting for timeout";
                }
                else
                {
                    Tag = "receiving data";
                }
            }
        }

        /// <summary>
        /// The directory is checked at click time, so a directory removed after the step finished
        /// gives the message instead.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Order.ReceivedDataDirectory))
            {
                Process.Start("explorer.exe", Order.ReceivedDataDirectory);
            }
            else
            {
                if (Directory.Exists(Order.ReceivedDataDirectory) == false)
                {
                    MessageBox.Show("Directory does not exist.");
                }
            }
        }
    }
}
