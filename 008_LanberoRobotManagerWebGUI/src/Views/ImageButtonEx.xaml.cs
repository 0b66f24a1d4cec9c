/*
 * A reusable user control that exposes an image brush, a caption, an image size, a check state and
 * a command as dependency properties, so its markup and its users can bind and style them. When
 * the control loads, it drops any local size so that layout or style decides its size.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.Views {

  public partial class ImageButtonEx {

    /// <summary>
    /// Defaults to null, so no brush is set until a caller supplies one.
    /// </summary>
    public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register("ImageBrush", typeof(Brush), typeof(ImageButtonEx), new UIPropertyMetadata(null));
    public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(String), typeof(ImageButtonEx), new UIPropertyMetadata(String.Empty));
    /// <summary>
    /// Defaults to 32.0 device-independent units when nothing sets it.
    /// </summary>
    public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(Double), typeof(ImageButtonEx), new UIPropertyMetadata(32.0));
    public static readonly DependencyProperty CommandProperty = System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ImageButtonEx));
    /// <summary>
    /// Reuses the ToggleButton IsChecked definition instead of registering a new one, so the value
    /// is a nullable Boolean in which null is the third, indeterminate state.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty.AddOwner(typeof(ImageButtonEx));


    public ImageButtonEx() {
      this.InitializeComponent();
    }


    /// <summary>
    /// ClearValue removes only local values such as Width or Height set in markup, so the size then
    /// comes from a style or from automatic sizing. This runs on every Loaded event, so a size set
    /// before a reload is dropped again.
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


    public String Caption {
      get { return (String)GetValue(CaptionProperty); }
      set { SetValue(CaptionProperty, value); }
    }


    public Boolean? IsChecked {
      get { return (Boolean?)GetValue(IsCheckedProperty); }
      set { SetValue(IsCheckedProperty, value); }
    }


    public ICommand Command {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }
  }
}
