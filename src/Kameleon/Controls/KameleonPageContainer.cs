/*
 * Defines a templated control with three content slots, DeviceContainer, CommandsContainer and
 * EditorContainer, which a page fills with whatever objects it needs. The style keyed by this type
 * places them on screen. The class only holds the values, and where each slot appears is left
 * entirely to that style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Kameleon.Controls
{
    public class KameleonPageContainer : Control
    {
        static KameleonPageContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KameleonPageContainer), new FrameworkPropertyMetadata(typeof(KameleonPageContainer)));
        }

        /// <summary>
        /// Typed as object so that any element or view model can be assigned. No default is given,
        /// so each slot is null until set.
        /// </summary>
        public static readonly DependencyProperty DeviceContainerProperty =
            DependencyProperty.Register("DeviceContainer",
                                        typeof(object),
                                        typeof(KameleonPageContainer),
                                        new FrameworkPropertyMetadata());

        public object DeviceContainer
        {
            get { return GetValue(DeviceContainerProperty); }
            set { SetValue(DeviceContainerProperty, value); }
        }

        public static readonly DependencyProperty CommandsContainerProperty =
            DependencyProperty.Register("CommandsContainer",
                                        typeof (object),
                                        typeof (KameleonPageContainer),
                                        new FrameworkPropertyMetadata());

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, because bindings bypass it and reach
        /// the dependency property directly.
        /// </summary>
        public object CommandsContainer
        {
            get { return GetValue(CommandsContainerProperty); }
            set { SetValue(CommandsContainerProperty, value); }
        }
        
        public static readonly DependencyProperty EditorContainerProperty =
           DependencyProperty.Register("EditorContainer",
                                       typeof(object),
                                       typeof(KameleonPageContainer),
                                       new FrameworkPropertyMetadata());

        public object EditorContainer
        {
            get { return GetValue(EditorContainerProperty); }
            set { SetValue(EditorContainerProperty, value); }
        }
    }
}
