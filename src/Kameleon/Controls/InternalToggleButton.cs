/*
 * Defines a Button subclass with a bool Toggle dependency property, defaulting to false, for its
 * style to react to. Clicking does not change Toggle in this class; it changes only when set in
 * code or through a binding.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Kameleon.Controls
{
    public class InternalToggleButton : Button
    {
        static InternalToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalToggleButton),
                                                     new FrameworkPropertyMetadata(typeof(InternalToggleButton)));
        }

        public static readonly DependencyProperty ToggleProperty =
            DependencyProperty.Register("Toggle",
                                        typeof(bool),
                                        typeof(InternalToggleButton),
                                        new UIPropertyMetadata(false));

        public bool Toggle
        {
            get { return (bool)GetValue(ToggleProperty); }
            set { SetValue(ToggleProperty, value); }
        }
    }
}
