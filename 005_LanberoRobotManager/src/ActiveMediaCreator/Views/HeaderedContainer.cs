/*
 * A content control with a header and a framed look: it adds a caption brush, a border effect and
 * a corner radius as dependency properties, registered once in the static constructor, and takes
 * its template from a default style keyed to its own type rather than to HeaderedContentControl.
 * The CLR properties below only wrap GetValue and SetValue on those registered fields.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Effects;

	/// <summary>
	/// Represents a control that entirely looks like a headered container.
	/// </summary>
	public class HeaderedContainer : HeaderedContentControl
	{
		public HeaderedContainer()
		{
			// These are set as local values, so they take precedence over any style setter for
			// BorderBrush and BorderThickness; a different frame must be set on the instance
			// itself.
			this.BorderBrush = new SolidColorBrush(Colors.Black);
			this.BorderThickness = new Thickness(1);
		}

		public static readonly DependencyProperty CaptionBrushProperty;
		public static readonly DependencyProperty BorderEffectProperty;
		public static readonly DependencyProperty CornerRadiusProperty;

		static HeaderedContainer()
		{
			HeaderedContainer.CaptionBrushProperty = DependencyProperty.Register(
				"CaptionBrush", typeof(Brush), typeof(HeaderedContainer),
				new UIPropertyMetadata(new SolidColorBrush(Colors.Gray)));

			HeaderedContainer.BorderEffectProperty = DependencyProperty.Register(
				"BorderEffect", typeof(Effect), typeof(HeaderedContainer), new UIPropertyMetadata());

			// Reuses Border's CornerRadius property instead of registering a new one, with an
			// all-zero radius as this type's default.
			HeaderedContainer.CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner
				(typeof(HeaderedContainer), new UIPropertyMetadata(new CornerRadius()));

			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderedContainer),
				new FrameworkPropertyMetadata(typeof(HeaderedContainer)));
		}

		/// <summary>
		/// Gets or sets the <see cref="CaptionBrush"/> dependency property.
		/// </summary>
		public Brush CaptionBrush
		{
			get { return (Brush)GetValue(CaptionBrushProperty); }
			set { SetValue(CaptionBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the <see cref="CornerRadius"/> dependency property.
		/// </summary>
		public CornerRadius CornerRadius
		{
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		/// <summary>
		/// Gets or sets the <see cref="BorderEffect"/> dependency property.
		/// </summary>
		public Effect BorderEffect
		{
			get { return (Effect)GetValue(BorderEffectProperty); }
			set { SetValue(BorderEffectProperty, value); }
		}
	}
}
