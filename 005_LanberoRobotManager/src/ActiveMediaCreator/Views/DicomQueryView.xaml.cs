/*
 * Code-behind of the query page: the sort buttons call the view model's OrderBy methods, and a
 * failed query (QueryFailed) is shown in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;

namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
    public partial class DicomQueryView : UserControl
    {
        public DicomQueryView()
        {
            InitializeComponent();
            // Moving the QueryFailed handler from the old model to the new one means only the
            // current model reports failures here, and a replaced model no longer calls into this
            // view.
            DataContextChanged += (sender, e) =>
            {
                var oldModel = e.OldValue as DicomQueryViewModel;
                if (oldModel != null)
                    oldModel.QueryFailed -= QueryFailed;
                var newModel = e.NewValue as DicomQueryViewModel;
                if (newModel != null)
                    newModel.QueryFailed += QueryFailed;
            };
        }

        /// <summary>
        /// Null when the DataContext is not a DicomQueryViewModel.
        /// </summary>
        private DicomQueryViewModel Model { get { return DataContext as DicomQueryViewModel; } }

        /// <summary>
        /// Shows only the exception's message, as a warning.
        /// </summary>
        private void QueryFailed(object sender, ExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Query", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void SortByNameButton_Click(object sender, RoutedEventArgs e)
        {
            // Each sort button does nothing while the model has no ResultsView; otherwise it calls
            // the matching OrderBy method.
            if (Model.ResultsView != null) Model.OrderByPatientsName();
        }

        private void SortByPatientIdButton_Click(object sender, RoutedEventArgs e)
        {
            if (Model.ResultsView != null) Model.OrderByPatientId();
        }

        private void SortByBirthdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (Model.ResultsView != null) Model.OrderByPatientsBirthdate();
        }

        private void SortByStudyDateButton_Click(object sender, RoutedEventArgs e)
        {
            if (Model.ResultsView != null) Model.OrderByStudyDate();
        }
    }
}
