/*
 * Label size window: shows the current label size in centimetres and, on OK, sets the entered
 * size (converted to points with LabelFileIO.SizeRelation) on the main window viewmodel.
 */
using System;
using System.Globalization;
using System.Windows;
using Lanbero.LabelEditor.Code;
using Lanbero.LabelEditor.Viewmodel;

namespace Lanbero.LabelEditor.View
{
    public partial class SizeConstraintsWindow : Window
    {
        private readonly MainWindowViewmodel _viewModel;

        public SizeConstraintsWindow(MainWindowViewmodel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            WidthTextBox.Text = (viewModel.LabelWidth / LabelFileIO.SizeRelation).ToString("0.##", CultureInfo.CurrentCulture);
            HeightTextBox.Text = (viewModel.LabelHeight / LabelFileIO.SizeRelation).ToString("0.##", CultureInfo.CurrentCulture);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            double width, height;
            if (double.TryParse(WidthTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out width) && width > 0 &&
                double.TryParse(HeightTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out height) && height > 0)
            {
                _viewModel.SetSize(width * LabelFileIO.SizeRelation, height * LabelFileIO.SizeRelation);
                Close();
            }
        }
    }
}
