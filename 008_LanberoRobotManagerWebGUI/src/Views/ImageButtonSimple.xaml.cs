/*
 * A lighter image button with only an image brush, an image size and a command with its parameter
 * as dependency properties, and no caption or check state. Like the other image buttons, it clears
 * any local size when it loads.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.Views {

  public partial class ImageButtonSimple {

    /// <summary>
    /// Defaults to null, so no brush is set until a caller supplies one.
    /// </summary>
    public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register("ImageBrush", typeof(Brush), typeof(ImageButtonSimple), new UIPropertyMetadata(null));
    /// <summary>
    /// Defaults to 32.0 device-independent units.
    /// </summary>
    public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(Double), typeof(ImageButtonSimple), new UIPropertyMetadata(32.0));
    /// <summary>
    /// AddOwner shares the ButtonBase command property definitions, so bindings work with the same
    /// ICommand type that standard buttons use.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ImageButtonSimple));
    public static readonly DependencyProperty CommandParameterProperty = System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty.AddOwner(typeof(ImageButtonSimple));


    public ImageButtonSimple() {
      this.InitializeComponent();
    }


    /// <summary>
    /// Clearing the local Width and Height lets a style or automatic sizing set the size, and this
    /// happens again on each Loaded event.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      this.ClearValue(WidthProperty);
      this.ClearValue(HeightProperty);
    }


    public Brush ImageBrush {
      get { return (Brush)GetValue(ImageBrushProperty); }
      set { SetValue(ImageBrushProperty, value); }
    }


    public Double ImageSize {
      get { return (Double)GetValue(ImageSizeProperty); }
      set { SetValue(ImageSizeProperty, value); }
    }


    public ICommand Command {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }


    /// <summary>
    /// Holds any object, and null is allowed.
    /// </summary>
    public Object CommandParameter {
      get { return GetValue(CommandParameterProperty); }
      set { SetValue(CommandParameterProperty, value); }
    }
  }
}
