/*
 * Defines a WPF button that carries four byte colour channels, Red, Green, Blue and Alpha, as
 * dependency properties, so that a style or template can bind to them. The static constructor
 * makes WPF look up the default style keyed by this type. The properties only hold values and run
 * no code of their own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Kameleon.Controls
{
    public class ButtonColourControl : Button
    {
        /// <summary>
        /// Overriding DefaultStyleKey makes the control use the theme style whose key is this type.
        /// Without a style under that key, the Button theme style is not used either.
        /// </summary>
        static ButtonColourControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonColourControl),
                                                     new FrameworkPropertyMetadata(typeof(ButtonColourControl)));
        }

        /// <summary>
        /// All four channels default to 0. So Alpha also starts at 0, not at the 255 that
        /// BindableColour uses by default.
        /// </summary>
        public static readonly DependencyProperty RedProperty =
            DependencyProperty.Register("Red",
                                        typeof(byte),
                                        typeof(ButtonColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        /// <summary>
        /// XAML and bindings set RedProperty through SetValue directly, so any logic added to this
        /// wrapper setter would not run for them.
        /// </summary>
        public byte Red
        {
            get { return (byte)GetValue(RedProperty); }
            set { SetValue(RedProperty, value); }
        }

        public static readonly DependencyProperty GreenProperty =
            DependencyProperty.Register("Green",
                                        typeof(byte),
                                        typeof(ButtonColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Green
        {
            get { return (byte)GetValue(GreenProperty); }
            set { SetValue(GreenProperty, value); }
        }

        public static readonly DependencyProperty BlueProperty =
            DependencyProperty.Register("Blue",
                                        typeof(byte),
                                        typeof(ButtonColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Blue
        {
            get { return (byte)GetValue(BlueProperty); }
            set { SetValue(BlueProperty, value); }
        }

        public static readonly DependencyProperty AlphaProperty =
            DependencyProperty.Register("Alpha",
                                        typeof(byte),
                                        typeof(ButtonColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Alpha
        {
            get { return (byte)GetValue(AlphaProperty); }
            set { SetValue(AlphaProperty, value); }
        }
    }
}
