/*
 * Defines a plain, non-interactive Control that exposes Red, Green, Blue and Alpha byte channels
 * as dependency properties for its template to display. Unlike the button and radio button
 * variants with the same channels, it has no click or check behaviour. Its static constructor
 * selects the style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Kameleon.Controls
{
    public class ColourControl : Control
    {
        /// <summary>
        /// The override is needed for the control to get any visual at all, since a bare Control
        /// has no template of its own.
        /// </summary>
        static ColourControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColourControl),
                                                     new FrameworkPropertyMetadata(typeof(ColourControl)));
        }

        /// <summary>
        /// The byte type keeps every channel within 0 to 255 without a coerce callback; the default
        /// is 0.
        /// </summary>
        public static readonly DependencyProperty RedProperty =
            DependencyProperty.Register("Red",
                                        typeof(byte),
                                        typeof(ColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Red
        {
            get { return (byte)GetValue(RedProperty); }
            set { SetValue(RedProperty, value); }
        }

        public static readonly DependencyProperty GreenProperty =
            DependencyProperty.Register("Green",
                                        typeof(byte),
                                        typeof(ColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Green
        {
            get { return (byte)GetValue(GreenProperty); }
            set { SetValue(GreenProperty, value); }
        }

        public static readonly DependencyProperty BlueProperty =
            DependencyProperty.Register("Blue",
                                        typeof(byte),
                                        typeof(ColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        public byte Blue
        {
            get { return (byte)GetValue(BlueProperty); }
            set { SetValue(BlueProperty, value); }
        }

        public static readonly DependencyProperty AlphaProperty =
            DependencyProperty.Register("Alpha",
                                        typeof(byte),
                                        typeof(ColourControl),
                                        new FrameworkPropertyMetadata(((byte)0)));

        /// <summary>
        /// Alpha defaults to 0, so an instance left unset has a zero alpha channel.
        /// </summary>
        public byte Alpha
        {
            get { return (byte)GetValue(AlphaProperty); }
            set { SetValue(AlphaProperty, value); }
        }
    }
}
