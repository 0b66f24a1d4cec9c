/*
 * Keeps a caption text and caption brush as dependency properties, and splits one corner radius
 * between two template borders: the title border gets the top corners and the lower border gets
 * the bottom ones. If the radius is set before the template is applied, it is stored in
 * _InitialRadius and applied in OnApplyTemplate. Later changes go straight to the borders. On
 * load, the designer's default width and height are cleared if they are unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lanbero.RobotManager.WebGUI.Views
{
	public partial class RoundedContainer : UserControl
	{
		public RoundedContainer()
		{
			InitializeComponent();
		}

		Border _TitleBorder;
		Border _LowerBorder;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The template must supply both parts as Borders; if either is missing, the next two
			// lines throw a NullReferenceException.
			_TitleBorder = GetTemplateChild("TitleBorder") as Border;
			_LowerBorder = GetTemplateChild("LowerBorder") as Border;

			_TitleBorder.CornerRadius = new CornerRadius(_InitialRadius.TopLeft, _InitialRadius.TopRight, 0,0);
			_LowerBorder.CornerRadius = new CornerRadius(0,0,_InitialRadius.BottomLeft, _InitialRadius.BottomRight);

		}

		#region "Avalon Properties"

		public string Header
		{
			get
			{
				return (string)this.GetValue(CaptionProperty);
			}
			set
			{
				this.SetValue(CaptionProperty, value);
			}
		}
		public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Header",
			typeof(string), typeof(RoundedContainer), new UIPropertyMetadata("<No Title>"));


		public Brush CaptionBrush
		{
			get
			{
				return (Brush)this.GetValue(CaptionBrushProperty);
			}
			set
			{
				this.SetValue(CaptionBrushProperty, value);
			}
		}
		public static readonly DependencyProperty CaptionBrushProperty = DependencyProperty.Register("CaptionBrush",
			typeof(Brush), typeof(RoundedContainer),
		   new UIPropertyMetadata(new SolidColorBrush(new Color { A = 255, R = 101, G = 157, B = 199 })));

		public CornerRadius CornerRadius
		{
			get
			{
				return (CornerRadius)this.GetValue(CornerRadiusProperty);
			}
			set
			{
				this.SetValue(CornerRadiusProperty, value);
			}
		}
		public static readonly DependencyProperty CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(RoundedContainer),
			new UIPropertyMetadata(default(CornerRadius), new PropertyChangedCallback(CornerRadiusPropertyChanged)));

		/// <summary>
		/// This value is used until the template parts exist. It defaults to 10 on every corner, so
		/// an unset CornerRadius still gives rounded ends, for example (10,10,0,0) on the title
		/// border.
		/// </summary>
		CornerRadius _InitialRadius = new CornerRadius(10, 10, 10, 10);
		static void CornerRadiusPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			var control = sender as RoundedContainer;

			var cornerRadius = (CornerRadius)args.NewValue;
			// Before OnApplyTemplate runs, both fields are null, so the new value is stored for
			// later instead of being lost.
			if (control._TitleBorder != null && control._LowerBorder != null)
			{
				control._TitleBorder.CornerRadius = new CornerRadius(cornerRadius.TopLeft, cornerRadius.TopRight, 0, 0);
				control._LowerBorder.CornerRadius = new CornerRadius(0, 0, cornerRadius.BottomLeft, cornerRadius.BottomRight);
			}
			else
			{
				control._InitialRadius = cornerRadius;
			}

		}

		#endregion

		void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			//If the user didn't change the width or height of the container, clear
			//the value so they don't show up in VS's properties pane.  This also allows
			//us to style the container.
			if (this.Width == 251)
				this.ClearValue(FrameworkElement.WidthProperty);

			// This compares exactly with the 151 set in the XAML; any other height is kept.
			if (this.Height == 151)
				this.ClearValue(FrameworkElement.HeightProperty);
		}
	}
}
