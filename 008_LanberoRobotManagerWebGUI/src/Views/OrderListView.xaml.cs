/*
 * Order list user control that clears its local size and sets its language from the current
 * culture when it loads. Whenever a tab item gets focus, it asks the OrderListViewModel in its
 * DataContext to refresh the history.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Controls;
    using Lanbero.RobotManager.WebGUI.ViewModels;
    #endregion

    public partial class OrderListView : UserControl
    {
        #region Constructors

        public OrderListView()
        {
            InitializeComponent();
        }

        #endregion

        #region Load event

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The width and height properties must be cleared when this view is loaded,
            // because otherwise the ListView's width and height automatically adjust
            // to the largest element as soon as it is added to the list and new items are
            // displayed to short.

            ClearValue(WidthProperty);
            ClearValue(HeightProperty);

            // It is only possible to define the language in a XAML application,
            // because in a XBAP application the setting is ignored. So we have to do this programically.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        }

        #endregion

        /// <summary>
        /// Runs on every GotFocus of a tab item, so the history refresh repeats each time focus
        /// moves to a tab. The DataContext must be an OrderListViewModel, because the cast below
        /// gives null for any other value and the call then throws.
        /// </summary>
        private void TabItem_GotFocus(object sender, RoutedEventArgs e)
        {
            OrderListViewModel orderListViewModel = DataContext as OrderListViewModel;

            orderListViewModel.ExecuteHistoryRefresh();
        }
    }
}
