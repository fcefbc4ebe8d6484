using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for LabeledSlider.xaml
    /// </summary>
    public partial class LabeledSlider : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabeledSlider()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Event fired when the value changes
        /// </summary>
        public event RoutedEventHandler ValueChanged
        {
            // Handlers attach to the inner slider's routed event, so the sender they receive is
            // the inner Slider.
            add { w_slider.AddHandler(RangeBase.ValueChangedEvent, value); }
            remove { w_slider.RemoveHandler(RangeBase.ValueChangedEvent, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property to set/get the title
        /// </summary>
        [Category("LabeledSlider")]
        public string Title { get { return (string)w_title.Content; } set { w_title.Content = value; } }

        /// <summary>
        /// Property to set/get the value
        /// </summary>
        [Category("LabeledSlider")]
        public double Value { get { return w_slider.Value; } set { w_slider.Value = value; } }

        /// <summary>
        /// Property to get/set the title visibility
        /// </summary>
        [Category("LabeledSlider")]
        public Visibility TitleVisibility { get { return w_title.Visibility; } set { w_title.Visibility = value; } }

        /// <summary>
        /// Property to get/set the minimum text
        /// </summary>
        [Category("LabeledSlider")]
        public string MinimumText { get { return (string)w_min.Content; } set { w_min.Content = value; } }

        /// <summary>
        /// Property to get/set the maximum text
        /// </summary>
        [Category("LabeledSlider")]
        public string MaximumText { get { return (string)w_max.Content; } set { w_max.Content = value; } }

        /// <summary>
        /// Property to get at set the footer visibility
        /// </summary>
        [Category("LabeledSlider")]
        public Visibility FooterVisibility { get { return w_max.Visibility; } set { w_min.Visibility = value; w_max.Visibility = value; } }

        /// <summary>
        /// Property to set/get the minimum value
        /// </summary>
        [Category("LabeledSlider")]
        public double Minimum { get { return w_slider.Minimum; } set { w_slider.Minimum = value; } }

        /// <summary>
        /// Property to set/get the maximum value
        /// </summary>
        [Category("LabeledSlider")]
        public double Maximum { get { return w_slider.Maximum; } set { w_slider.Maximum = value; } }

        /// <summary>
        /// Property to set/get the small change
        /// </summary>
        [Category("LabeledSlider")]
        public double SmallChange { get { return w_slider.SmallChange; } set { w_slider.SmallChange = value; } }

        /// <summary>
        /// Property to set/get the large change
        /// </summary>
        [Category("LabeledSlider")]
        public double LargeChange { get { return w_slider.LargeChange; } set { w_slider.LargeChange = value; } }

        /// <summary>
        /// Property to set/get the tick frequency
        /// </summary>
        [Category("LabeledSlider")]
        public double TickFrequency { get { return w_slider.TickFrequency; } set { w_slider.TickFrequency = value; } }

        /// <summary>
        /// Property to set/get whether the slider snaps to ticks
        /// </summary>
        [Category("LabeledSlider")]
        public bool IsSnapToTickEnabled { get { return w_slider.IsSnapToTickEnabled; } set { w_slider.IsSnapToTickEnabled = value; } }

        /// <summary>
        /// Property to set/get the direction. False implies increase toward the left. True implies increase toward the right
        /// </summary>
        [Category("LabeledSlider")]
        public bool IsDirectionReversed { get { return w_slider.IsDirectionReversed; } set { w_slider.IsDirectionReversed = value; } }

        /// <summary>
        /// Property to set/get the padding
        /// </summary>
        [Category("LabeledSlider")]
        public Thickness FooterPadding { get { return w_min.Padding; } set { w_min.Padding = value; w_max.Padding = value; } }

        /// <summary>
        /// Property to set/get the title padding
        /// </summary>
        [Category("LabeledSlider")]
        public Thickness TitlePadding { get { return w_title.Padding; } set { w_title.Padding = value; } }

        /// <summary>
        /// Accessor for the slider
        /// </summary>
        public Slider Slider { get { return w_slider; } }

        #endregion

        #region Methods

        /// <summary>
        /// Helper to send mouse wheel arguments to the control from external controls
        /// </summary>
        public void SendMouseWheelArgs(MouseWheelEventArgs e)
        {
            // Lets a parent forward wheel input so scrolling over it still moves this slider.
            this.OnMouseWheel(e);
        }

        #endregion

        #region Event Overrides

        /// <summary>
        /// Mouse wheel event
        /// </summary>
        /// <param name="e">Extra arguments about the mouse wheel</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Move the value of the slider based on direction
            base.OnMouseWheel(e);

            // Each notch moves one SmallChange whatever its size; a Delta of 0 counts as downward.
            // The slider clamps to its range.
            if (e.Delta > 0)
            {
                w_slider.Value += w_slider.SmallChange;
            }
            else
            {
                w_slider.Value -= w_slider.SmallChange;
            }
            // Marked handled so an enclosing scroll viewer does not also scroll.
            e.Handled = true;
        }

        #endregion
    }
}
