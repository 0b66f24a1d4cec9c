/*
 * Defines a WPF user control that shows an image brush with a caption and exposes a command, all
 * as dependency properties so markup can bind to them. The CLR properties only wrap GetValue and
 * SetValue on the registered fields, so bindings and styles that set the dependency properties
 * never run those wrappers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.Views
{
    /// <summary>
    /// Interaction logic for ImageButton.xaml
    /// </summary>
    public partial class ImageButton : UserControl
    {
        public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register("ImageBrush", typeof(System.Windows.Media.Brush), typeof(ImageButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ImageButton), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// The default must be a double rather than the int 32, because WPF rejects a metadata
        /// default whose type differs from the registered property type.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(double), typeof(ImageButton), new UIPropertyMetadata((double)32.0));
        /// <summary>
        /// AddOwner reuses ButtonBase's Command and CommandParameter property identities and
        /// metadata rather than registering new properties.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ImageButton));
        public static readonly DependencyProperty CommandParameterProperty = System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty.AddOwner(typeof(ImageButton));

        public ImageButton()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the local Width and Height values lets the control size from its content or
            // styles instead of from any size assigned on this instance.
            this.ClearValue( WidthProperty );
            this.ClearValue( HeightProperty );
        }
        public System.Windows.Media.Brush ImageBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(ImageBrushProperty); }
            set { SetValue(ImageBrushProperty, value); }
        }
        public string Caption
        {
            get { return (string)GetValue( CaptionProperty ); }
            set { SetValue( CaptionProperty, value ); }
        }
        public double ImageSize
        {
            get { return (double)GetValue( ImageSizeProperty ); }
            set { SetValue( ImageSizeProperty, value ); }
        }
        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue( CommandProperty ); }
            set { SetValue( CommandProperty, value ); }
        }
        public Object CommandParameter
        {
            get { return (Object)GetValue( CommandParameterProperty ); }
            set { SetValue( CommandParameterProperty, value ); }
        }
    }
}
