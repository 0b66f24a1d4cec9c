/*
 * An image toggle button with an image brush, a caption, an image size, a command with its
 * parameter and a nullable check state as dependency properties, which its markup can bind to. The
 * command and check-state properties reuse the ButtonBase and ToggleButton definitions, so they
 * act like those of the standard controls. When the control loads, it clears any local Width and
 * Height so that layout decides its size.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.Views {

  public partial class ImageToggleButton {

    /// <summary>
    /// Defaults to null until a brush is assigned.
    /// </summary>
    public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register("ImageBrush", typeof(Brush), typeof(ImageToggleButton), new UIPropertyMetadata(null));
    /// <summary>
    /// Defaults to an empty string, not null, so the getter returns a string even when no caption
    /// is set.
    /// </summary>
    public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(String), typeof(ImageToggleButton), new UIPropertyMetadata(String.Empty));
    /// <summary>
    /// Defaults to 32.0 device-independent units.
    /// </summary>
    public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(Double), typeof(ImageToggleButton), new UIPropertyMetadata(32.0));
    public static readonly DependencyProperty CommandProperty = System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ImageToggleButton));
    public static readonly DependencyProperty CommandParameterProperty = System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty.AddOwner(typeof(ImageToggleButton));
    /// <summary>
    /// Shared with ToggleButton, so null stands for the indeterminate state besides true and false.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty.AddOwner(typeof(ImageToggleButton));


    public ImageToggleButton() {
      this.InitializeComponent();
    }


    /// <summary>
    /// Runs on every Loaded event and removes only local size values, not values set by a style.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      this.ClearValue(WidthProperty);
      this.ClearValue(HeightProperty);
    }


    public Brush ImageBrush {
      get { return (Brush)GetValue(ImageBrushProperty); }
      set { SetValue(ImageBrushProperty, value); }
    }


    public String Caption {
      get { return (String)GetValue(CaptionProperty); }
      set { SetValue(CaptionProperty, value); }
    }


    public Double ImageSize {
      get { return (Double)GetValue(ImageSizeProperty); }
      set { SetValue(ImageSizeProperty, value); }
    }


    public ICommand Command {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }


    public Object CommandParameter {
      get { return GetValue(CommandParameterProperty); }
      set { SetValue(CommandParameterProperty, value); }
    }


    /// <summary>
    /// The cast to a nullable Boolean keeps the third state, so callers should test for null as
    /// well as true and false.
    /// </summary>
    public Boolean? IsChecked {
      get { return (Boolean?)GetValue(IsCheckedProperty); }
      set { SetValue(IsCheckedProperty, value); }
    }
  }
}
