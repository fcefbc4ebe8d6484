/*
 * Defines a radio button that carries four byte colour channels as dependency properties. A set of
 * colour choices can then share RadioButton's checked-state behaviour while each choice exposes
 * its own colour for its template to bind. The static constructor points WPF at the default style
 * keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Kameleon.Controls
{
    public class ColourCalloutControl : RadioButton
    {
        /// <summary>
        /// Without this override the control would take RadioButton's default style and ignore the
        /// style written for this type.
        /// </summary>
        static ColourCalloutControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColourCalloutControl),
                                                     new FrameworkPropertyMetadata(typeof(ColourCalloutControl)));
        }

        /// <summary>
        /// Uses UIPropertyMetadata that gives only a default of 0, Alpha included; the sibling
        /// controls use FrameworkPropertyMetadata with no flags, which behaves the same here.
        /// </summary>
        public static readonly DependencyProperty RedProperty =
            DependencyProperty.Register("Red",
                                        typeof(byte),
                                        typeof(ColourCalloutControl),
                                        new UIPropertyMetadata((byte)0));

        public byte Red
        {
            get { return (byte)GetValue(RedProperty); }
            set { SetValue(RedProperty, value); }
        }

        /// <summary>
        /// Blue is registered before Green here, but registration order has no effect; only the
        /// name string must match the wrapper property.
        /// </summary>
        public static readonly DependencyProperty BlueProperty =
            DependencyProperty.Register("Blue",
                                        typeof(byte),
                                        typeof(ColourCalloutControl),
                                        new UIPropertyMetadata((byte)0));

        public byte Blue
        {
            get { return (byte)GetValue(BlueProperty); }
            set { SetValue(BlueProperty, value); }
        }

        public static readonly DependencyProperty GreenProperty =
            DependencyProperty.Register("Green",
                                        typeof(byte),
                                        typeof(ColourCalloutControl),
                                        new UIPropertyMetadata((byte)0));

        public byte Green
        {
            get { return (byte)GetValue(GreenProperty); }
            set { SetValue(GreenProperty, value); }
        }

        public static readonly DependencyProperty AlphaProperty =
            DependencyProperty.Register("Alpha",
                                        typeof(byte),
                                        typeof(ColourCalloutControl),
                                        new UIPropertyMetadata((byte)0));

        public byte Alpha
        {
            get { return (byte)GetValue(AlphaProperty); }
            set { SetValue(AlphaProperty, value); }
        }
    }
}
