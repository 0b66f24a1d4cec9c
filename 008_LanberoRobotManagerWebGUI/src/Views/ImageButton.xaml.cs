/*
 * A user control that exposes an image brush, a caption, an image size, and a command with its
 * parameter as dependency properties for its XAML to bind to. Command and CommandParameter reuse
 * ButtonBase's properties, so they take values the same way a button's do; whether a click runs
 * the command depends on the markup. Width and Height are cleared on load, so the size follows the
 * content and layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lanbero.RobotManager.WebGUI.Code;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for ImageButton.xaml
    /// </summary>
    public partial class ImageButton : UserControl
    {
        /// <summary>
        /// Null by default, so no image is painted until a brush is set.
        /// </summary>
        public static readonly DependencyProperty ImageBrushProperty =
            DependencyProperty.Register(
                "ImageBrush",
                typeof(Brush),
                typeof(ImageButton),
                new UIPropertyMetadata(null));
        /// <summary>
        /// Defaults to an empty string rather than null, so bound text shows nothing instead of
        /// falling back.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
                "Caption",
                typeof(string),
                typeof(ImageButton),
                new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to 32 device-independent pixels.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register(
                "ImageSize",
                typeof(double),
                typeof(ImageButton),
                new UIPropertyMetadata(32.0));
        /// <summary>
        /// AddOwner without metadata keeps ButtonBase's default values for both command properties.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ImageButton));

        public static readonly DependencyProperty CommandParameterProperty =
            System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty.AddOwner(typeof(ImageButton));

        public ImageButton()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears any local size, so the control is measured from its content and parent
            // layout.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);
        }

        public Brush ImageBrush
        {
            get { return (Brush)GetValue(ImageBrushProperty); }
            set { SetValue(ImageBrushProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return (object)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
