/*
 * Shows a single order step. The view clears its local size on load and highlights an info circle
 * on hover by swapping brushes taken from resources. An info button click opens a popup at the
 * mouse. The popup holds a ContentControl whose content is this view's DataContext, and
 * ToolTipTemplateSelector picks a details template for it from the step's operations, so each kind
 * of step shows its own details view in the popup.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Lanbero.RobotManager.Server.Entities;
    using Lanbero.RobotManager.WebGUI.ViewModels;

    public partial class OrderStepView : UserControl
    {
        #region Constructors

        public OrderStepView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        #endregion

        /// <summary>
        /// The sender must be an Ellipse. Both brushes are looked up from this control's resources
        /// upward, and FindResource throws if a key is not found.
        /// </summary>
        private void InfoCircle_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Ellipse).Fill = FindResource("InfoCircleLightBrush") as Brush;
        }

        private void InfoCircle_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Ellipse).Fill = FindResource("InfoCircleDarkBrush") as Brush;
        }

        /// <summary>
        /// A new popup and content control are built on every click, so the details reflect the
        /// DataContext at that moment.
        /// </summary>
        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            Popup popup = new Popup();

            // With StaysOpen false the popup closes as soon as the user clicks outside it.
            popup.StaysOpen = false;

            // The popup appears at the cursor position, and the info button serves as its
            // placement target.
            popup.Placement = PlacementMode.Mouse;
            popup.PlacementTarget = InfoButton;
            popup.AllowsTransparency = true;

            ContentControl myContentControl = new ContentControl();
            myContentControl.ContentTemplateSelector = new ToolTipTemplateSelector();
            myContentControl.DataContext = DataContext;
            // The content is what the template selector receives as its item, so it has to be the
            // OrderStepViewModel itself.
            myContentControl.Content = DataContext;

            popup.Child = myContentControl;

            popup.IsOpen = true;
        }
    }

    public class ToolTipTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Checks operations in a fixed order, so a step holding several operations gets the first
        /// match. For example, a step with both CollectingData and CompilingMediaContent shows the
        /// collecting template. Templates are looked up from the container upward through its
        /// resources.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            OrderStepViewModel orderStepViewModel = item as OrderStepViewModel;
            FrameworkElement element = container as FrameworkElement;

            if (orderStepViewModel != null && element != null)
            {
                if (orderStepViewModel.Operations.Contains(Operation.CollectingData))
                {
                    return element.FindResource("OrderStepCollectingDetailsTemplate") as DataTemplate;
                }
                else if (orderStepViewModel.Operations.Contains(Operation.CompilingMediaContent))
                {
                    return element.FindResource("OrderStepCompilingDetailsTemplate") as DataTemplate;
                }
                else if (orderStepViewModel.Operations.Contains(Operation.CreatingLabel))
                {
                    return element.FindResource("OrderStepCreatingLabelDetailsTemplate") as DataTemplate;
                }
                else if (orderStepViewModel.Operations.Contains(Operation.EncryptingMediaContent))
                {
                    return element.FindResource("OrderStepEncryptingDetailsTemplate") as DataTemplate;
                }
                else if (orderStepViewModel.Operations.Contains(Operation.ProcessingByBurnDevice))
                {
                    return element.FindResource("OrderStepBurningDetailsTemplate") as DataTemplate;
                }
                else if (orderStepViewModel.Operations.Contains(Operation.SuccessfullyCompleted))
                {
                    return element.FindResource("OrderStepCompleteDetailsTemplate") as DataTemplate;
                }
            }

            // Null comes back for any other item type, or for a step with none of these
            // operations, and leaves the ContentControl without a template.
            return null;
        }
    }
}
