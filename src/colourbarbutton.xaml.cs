/*
 * Shows a clickable colour swatch: the Colour dependency property drives the fill of the w_colour
 * shape, and a left press followed by a release on the control raises Click. Mouse enter and leave
 * start the highlight storyboards. When the template is applied, the starting Colour is read from
 * the fill declared in XAML.
 */
namespace Zalvazo.Branding.Mainstream
{
    #region Usings

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    #endregion
    public partial class ColourBarButton : UserControl
    {
#region Properties

        /// <summary>
        /// Set on press and cleared on release or on entering the control, so Click fires only for
        /// a press made since the pointer last entered.
        /// </summary>
        Boolean m_leftMouseButtonPressed;

        public static readonly DependencyProperty ColourProperty = DependencyProperty.Register("Colour", typeof(Color), typeof(ColourBarButton), new PropertyMetadata(ColourProperty_Changed));

        [Category("ColourBarButton")]
        public Color Colour
        {
            get
            {
                return (Color)GetValue(ColourProperty);
            }
            set
            {
                SetValue(ColourProperty, value);
            }
        }

#endregion

#region Events

        public event EventHandler Click;

#endregion

#region Constructors

        public ColourBarButton()
        {
            InitializeComponent();
        }

#endregion

#region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Reads the Color set locally on the XAML fill brush and routes it through Colour,
            // whose change callback then replaces Fill with a new SolidColorBrush; the cast needs
            // that fill to be a SolidColorBrush with a locally set Color.
            Colour = (Color)w_colour.Fill.ReadLocalValue(SolidColorBrush.ColorProperty);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            m_leftMouseButtonPressed = false;
            ShowHighlight_BeginStoryboard.Storyboard.Begin();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            HideHighlight_BeginStoryboard.Storyboard.Begin();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            m_leftMouseButtonPressed = true;
            // Marking the press handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (m_leftMouseButtonPressed && (Click != null))
            {
                // Click is raised with null event arguments.
                Click(this, null);
            }
            m_leftMouseButtonPressed = false;
            e.Handled = true;
        }

        /// <summary>
        /// Dependency property callbacks are static, so the instance is recovered from d before its
        /// fill is rebuilt.
        /// </summary>
        private static void ColourProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColourBarButton)d).UpdateColour();
        }

        private void UpdateColour()
        {
            w_colour.Fill = new SolidColorBrush(Colour);
        }

#endregion
    }
}
