#pragma warning disable 1591  // Missing XML comments
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for LiftHeight_PMW3310.xaml
    /// </summary>
    public partial class LiftHeight_PMW3310 : UserControl
    {
        public LiftHeight_PMW3310()
        {
            InitializeComponent();
            // Every value change refreshes the height label and the image offset.
            w_heightSlider.Slider.ValueChanged += Event_Slider_ValueChanged;

            //Group General
            w_calibrated.GroupName = Guid.NewGuid().ToString();
            w_dynamic.GroupName = w_calibrated.GroupName;
        }

        #region Events

        /// <summary>
        /// Event to tap for changing height mode
        /// </summary>
        public event RoutedEventHandler ModeChange
        {
            // Subscribers fire when either button becomes checked, not on uncheck, and sender
            // tells which mode.
            add { w_dynamic.Checked += value; w_calibrated.Checked += value; }
            remove { w_dynamic.Checked -= value; w_calibrated.Checked -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property to set/get the image to show the user controlled by this element
        /// </summary>
        [Category("LiftHeight")]
        public ImageSource Image { get { return w_image.Source; } set { w_image.Source = value; } }

        /// <summary>
        /// Property to set/get the value
        /// </summary>
        [Category("LiftHeight")]
        public double Value { get { return w_heightSlider.Value; } set { w_heightSlider.Value = value; } }

        /// <summary>
        /// Base margin; UpdateUi adds the height offset to its bottom only.
        /// </summary>
        Thickness s_imageMargin;
        /// <summary>
        /// Property to set/get the margin around the image
        /// </summary>
        [Category("LiftHeight")]
        public Thickness ImageMargin { get { return s_imageMargin; } set { s_imageMargin = value; UpdateUi(); } }

        /// <summary>
        /// Property to set/get the mode
        /// If false, then the element shown will be calibrated
        /// If true, the the element shown will be dynamic
        /// </summary>
        [Category("LiftHeight")]
        public bool IsDynamic { get { return w_dynamic.IsChecked == true; } set { SetCalibrated(!value); } }

        /// <summary>
        /// Property to set/get the mode
        /// If true, then the element shown will be calibrated
        /// If false, the the element shown will be dynamic
        /// </summary>
        [Category("LiftHeight")]
        public bool IsCalibrated { get { return w_calibrated.IsChecked == true; } set { SetCalibrated(value); } }

        /// <summary>
        /// Property to get/set the minimum height of the slider
        /// </summary>
        [Category("LiftHeight")]
        public double Minimum { get { return w_heightSlider.Minimum; } set { w_heightSlider.Minimum = value; } }

        /// <summary>
        /// Property to get/set the maximum height of the slider
        /// </summary>
        [Category("LiftHeight")]
        public double Maximum { get { return w_heightSlider.Maximum; } set { w_heightSlider.Maximum = value; } }

        /// <summary>
        /// Property to get/set the minimum text
        /// </summary>
        [Category("LiftHeight")]
        public string MinimumText { get { return w_heightSlider.MinimumText; } set { w_heightSlider.MinimumText = value; } }

        /// <summary>
        /// Property to get/set the maximum text
        /// </summary>
        [Category("LiftHeight")]
        public string MaximumText { get { return w_heightSlider.MaximumText; } set { w_heightSlider.MaximumText = value; } }

        /// <summary>
        /// Changing it reapplies the strings at once.
        /// </summary>
        bool s_toUpper;
        /// <summary>
        /// Property to set/get whether or not to append upper to our localization strings
        /// </summary>
        [Category("LiftHeight")]
        public bool ToUpper { get { return s_toUpper; } set { s_toUpper = value; ApplyLocalizationStrings(); } }

        /// <summary>
        /// Property to set/get whether or not to append the distance multiplier when calculating the appearance of slider
        /// </summary>
        [Category("LiftHeight")]
        public double DistanceMultiplier { get; set; }

        /// <summary>
        /// Accessor to the slider
        /// </summary>
        public LabeledSlider Slider { get { return w_heightSlider; } }

        #endregion

        #region Methods
        public void ApplyLocalizationStrings()
        {
            if (ToUpper)
            {
                w_dynamic.Content = Pr0fileEditorForms.Localize.Dynamic.ToUpper();
                w_calibrated.Content = Pr0fileEditorForms.Localize.Calibrated.ToUpper();
            }
            else
            {
                w_dynamic.Content = Pr0fileEditorForms.Localize.Dynamic;
                w_calibrated.Content = Pr0fileEditorForms.Localize.Calibrated;
            }
        }
        #endregion

        #region Event Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ApplyLocalizationStrings();
            // Runs once here so the label and image match an initial Value set before the template
            // applied.
            UpdateUi();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Sends the wheel to the slider so scrolling anywhere over the control, image
            // included, changes the height.
            w_heightSlider.SendMouseWheelArgs(e);
        }
        #endregion

        #region Internal Functions

        private void SetCalibrated(bool value)
        {
            if (value)
            {
                w_calibrated.IsChecked = true;
            }
            else
            {
                w_dynamic.IsChecked = true;
            }
        }

        #endregion

        #region Helpers

        private void UpdateUi()
        {
            // Two decimals, e.g. 1.756 shows as "1.76 mm".
            w_heightSlider.Title = string.Format("{0:N2} mm", Math.Round(Value, 2));
            // The image rises with height, e.g. Value 2 with multiplier 10 adds 20 to the bottom
            // margin.
            w_image.Margin = new Thickness(ImageMargin.Left, ImageMargin.Top, ImageMargin.Right, ImageMargin.Bottom + (Value * DistanceMultiplier));
        }

        #endregion

        #region Events

        private void Event_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateUi();
        }

        private void Event_Dynamic_Checked(object sender, RoutedEventArgs e)
        {
            // Dynamic mode locks the slider; the value stays as it was.
            w_heightSlider.IsEnabled = false;
        }

        private void Event_Calibrated_Checked(object sender, RoutedEventArgs e)
        {
            w_heightSlider.IsEnabled = true;
        }

        #endregion
    }
}
#pragma warning restore 1591
