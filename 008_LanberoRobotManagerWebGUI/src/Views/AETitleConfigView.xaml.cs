/*
 * Code-behind for the list of DICOM application titles, managing which entry is in edit mode and
 * where keyboard focus goes. When the view model reports a new title, the list scrolls to it and
 * then switches it to editing. That shows its text box, and the text box then takes focus. Leaving
 * the list, pressing Enter or clicking inside an entry ends editing. A warning appears when the
 * user picks a different client for an entry.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using Lanbero.RobotManager.WebGUI.ViewModels;
  using Code;

  public partial class AETitleConfigView
  {
    public AETitleConfigView()
    {
      InitializeComponent();
      DataContextChanged += this.ViewDataContextChanged;
    }

    /// <summary>
    /// Handles the NewAETitleAdded event of whatever AETitleConfigViewModel becomes the data
    /// context.
    /// </summary>
    private void ViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      AETitleConfigViewModel viewModel = e.NewValue as AETitleConfigViewModel;
      if (viewModel != null)
      {
        viewModel.NewAETitleAdded += this.NewAETitleAdded;
      }
    }

    private void NewAETitleAdded(object sender, AETitleEventArgs e)
    {
      AETitlesList.ScrollIntoView(e.AETitle);
      // IsEditing is set in a later dispatcher pass, after ScrollIntoView has had a chance to
      // create the item's container.
      Dispatcher.BeginInvoke(
        new Action(() =>
          {
            e.AETitle.IsEditing = true;
          }));
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Clearing the local Width and Height values lets the surrounding layout size the control.
      this.ClearValue(WidthProperty);
      this.ClearValue(HeightProperty);
    }

    private void ListView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // When focus leaves the list, the selected entry stops editing. The selection is cleared on
      // both gaining and losing focus.
      if ((bool)e.NewValue == false)
      {
        AETitleViewModel viewModel = (sender as ListView).SelectedItem as AETitleViewModel;
        if(viewModel != null)
        {
          viewModel.IsEditing = false;
        }
      }
      (sender as ListView).SelectedItem = null;
    }

    private void Grid_PreviewKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        ((sender as FrameworkElement).DataContext as AETitleViewModel).IsEditing = false;
      }
    }

    private void AETitleTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if ((bool)e.NewValue)
      {
        // Focus is set at ApplicationIdle, once the newly visible text box has finished layout,
        // because focusing it earlier may not stick.
        Dispatcher.BeginInvoke(new Action(() =>
        {
          (sender as FrameworkElement).Focus();
          Keyboard.Focus(sender as FrameworkElement);
        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
      }
    }

    private void AETitleTextBox_Loaded(object sender, RoutedEventArgs e)
    {
      AETitleViewModel viewModel = (sender as FrameworkElement).DataContext as AETitleViewModel;
      // Covers a text box created for an entry that is already in edit mode, where no visibility
      // change follows.
      if (viewModel != null && viewModel.IsEditing == true)
      {
        (sender as FrameworkElement).Focus();
      }
    }

    private void CommandButtonPanelMouseDown(object sender, MouseButtonEventArgs e)
    {
      ((sender as FrameworkElement).DataContext as AETitleViewModel).IsEditing = false;
    }

    private void ContentPanelMouseDown(object sender, MouseButtonEventArgs e)
    {
      ((sender as FrameworkElement).DataContext as AETitleViewModel).IsEditing = false;
    }

    private void CollectionTimeoutComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {        
    }
   
    private void ClientComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The IsDropDownOpen check limits the warning to a choice made in the open drop-down, not to
      // selections set through binding.
      if ((sender as ComboBox).SelectedItem != null && (sender as ComboBox).IsDropDownOpen)
      {
        MessageBox.Show(Globalization.GetLocalizedString("ConfigDicomEntitiesAEClientChangedText"),
        Globalization.GetLocalizedString("ConfigDicomEntitiesAEClientChangedTitle"),
        MessageBoxButton.OK,
        MessageBoxImage.Exclamation);
      }
    }
  }
}
