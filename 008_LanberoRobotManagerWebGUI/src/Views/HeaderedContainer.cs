/*
 * A HeaderedContentControl whose look comes from a default style keyed by its own type, with three
 * extra styling properties: a caption brush, a border effect and a corner radius. The constructor
 * sets a black one-pixel border as local values. Because local values outrank style setters, only
 * an explicit attribute, binding or code can change that border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Lanbero.RobotManager.WebGUI.Views
{
    public class HeaderedContainer : HeaderedContentControl
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to gray. That one default brush instance is shared by every container that does
        /// not set its own brush.
        /// </summary>
        public static readonly DependencyProperty CaptionBrushProperty =
            DependencyProperty.Register("CaptionBrush", typeof(Brush), typeof(HeaderedContainer),
            new UIPropertyMetadata(new SolidColorBrush(Colors.Gray)));

        public Brush CaptionBrush
        {
            get { return (Brush)GetValue(CaptionBrushProperty); }
            set { SetValue(CaptionBrushProperty, value); }
        }

        /// <summary>
        /// No default value is given, so the effect stays null until one is set.
        /// </summary>
        public static readonly DependencyProperty BorderEffectProperty =
            DependencyProperty.Register("BorderEffect", typeof(Effect), typeof(HeaderedContainer),
            new UIPropertyMetadata());

        /// <summary>
        /// Provides an effect that will be used for the whole control.
        /// </summary>
        public Effect BorderEffect
        {
            get
            {
                return (Effect)GetValue(BorderEffectProperty);
            }

            set
            {
                SetValue(BorderEffectProperty, value);
            }
        }

        /// <summary>
        /// Reuses Border's CornerRadius property with this class as an additional owner and a
        /// default of zero on all corners, so a template can pass it straight to a Border.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            Border.CornerRadiusProperty.AddOwner(typeof(HeaderedContainer), new UIPropertyMetadata(new CornerRadius()));

        /// <summary>
        ///  Define the corner radius of the container
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        #endregion

        static HeaderedContainer()
        {
            // Points the default style key at this type, so WPF looks in theme resources for a
            // style keyed by HeaderedContainer instead of using the base HeaderedContentControl
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderedContainer),
                new FrameworkPropertyMetadata(typeof(HeaderedContainer)));
        }

        /// <summary>
        ///  Initialized a new instance of the HeaderedContainer class.
        /// </summary>
        public HeaderedContainer()
        {
            BorderBrush = new SolidColorBrush(Colors.Black);
            BorderThickness = new Thickness(1);
        }
    }
}
