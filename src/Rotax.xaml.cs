/*
 * Lets the user pick an angle through the w_angleSelect control, rotates a centre line and a
 * device image to match, and shows the value with a degree sign as the selector's title. Most
 * properties simply pass through to w_angleSelect or w_deviceImage. Value and DecimalPlaces apply
 * a shared rounding precision. UpdateUi refreshes the title and both rotations, and it is run from
 * the constructor, the DecimalPlaces setter and Event_ValueChanged. OnApplyTemplate derives the
 * keyboard step sizes from the same precision, and Backdrop picks which guide overlay is shown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Zalvazo.Branding;


namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Contains a control which allows the user to select a 
    /// very accurate angle.
    /// </summary>
    public partial class Rotax : UserControl
    {
        /// <summary>
        /// Degree symbol string.
        /// </summary>
        public const string DEGREE_SYMBOL = "°";

        #region Construction

        public Rotax()
        {
            InitializeComponent();

            // Going through the property rather than the field hides all four overlays at start.
            Backdrop = DegreeBackgorunds.NotSet;

            // DecimalPlaces is still 0 here, so the first title shows whole degrees.
            UpdateUi();
        }

        #endregion    // Construction

        #region Event handling

        /// <summary>
        /// Subscribers attach to the selector itself; the control's own refresh runs separately in
        /// Event_ValueChanged.
        /// </summary>
        public event RoutedEventHandler ValueChanged
        {
            add { w_angleSelect.ValueChanged += value; }
            remove { w_angleSelect.ValueChanged -= value; }
        }

        #endregion    // Event handling

        #region Public members

        public enum DegreeBackgorunds { NotSet, _30Degrees, _45Degrees, _180Degrees }
        [Category("Rotax")]
        public DegreeBackgorunds Backdrop
        {
            get { return s_background; }
            set
            {
                // Every overlay is hidden first, then the chosen one is shown; the 30 and 45
                // degree guides also show the semicircle, 180 shows only its own overlay, and
                // NotSet leaves everything hidden.
                s_background = value;

                w_30Degree.Visibility  = Visibility.Hidden;
                w_45Degree.Visibility  = Visibility.Hidden;
                w_180Degree.Visibility = Visibility.Hidden;
                w_semiCircle.Visibility = Visibility.Hidden;

                switch (value)
                {
                    case DegreeBackgorunds._30Degrees:
                        w_30Degree.Visibility = Visibility.Visible;
                        w_semiCircle.Visibility = Visibility.Visible;
                        break;
                    case DegreeBackgorunds._45Degrees:
                        w_45Degree.Visibility = Visibility.Visible;
                        w_semiCircle.Visibility = Visibility.Visible;
                        break;
                    case DegreeBackgorunds._180Degrees:
                        w_180Degree.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        [Category("Rotax")]
        public ImageSource DeviceImage
        {
            get { return w_deviceImage.Source; }
            set { w_deviceImage.Source = value; }
        }
        [Category("Rotax")]
        public Point DeviceImageRenderTransformOrigin
        {
            get { return w_deviceImage.RenderTransformOrigin; }
            set { w_deviceImage.RenderTransformOrigin = value; }
        }
        [Category("Rotax")]
        public double DeviceImageWidth
        {
            get { return w_deviceImage.Width; }
            set { w_deviceImage.Width = value; }
        }
        [Category("Rotax")]
        public double DeviceImageHeight
        {
            get { return w_deviceImage.Height; }
            set { w_deviceImage.Height = value; }
        }
        [Category("Rotax")]
        public Thickness DeviceImageMargin
        {
            get { return w_deviceImage.Margin; }
            set { w_deviceImage.Margin = value; }
        }

        [Category("Rotax")]
        public double Minimum
        {
            get { return w_angleSelect.Minimum; }
            set { w_angleSelect.Minimum = value; }
        }

        [Category("Rotax")]
        public double Maximum
        {
            get { return w_angleSelect.Maximum; }
            set { w_angleSelect.Maximum = value; }
        }

        [Category("Rotax")]
        public string MinimumText
        {
            get { return w_angleSelect.MinimumText; }
            set { w_angleSelect.MinimumText = value; }
        }

        [Category("Rotax")]
        public string MaximumText
        {
            get { return w_angleSelect.MaximumText; }
            set { w_angleSelect.MaximumText = value; }
        }

        [Category("Rotax")]
        public double Value
        {
            // Rounding is applied on both read and write, using Math.Round's default to-even rule;
            // with DecimalPlaces 1, an underlying 12.34 reads as 12.3, and writing 45.678 with 2
            // stores 45.68.
            get { return Math.Round(w_angleSelect.Value, DecimalPlaces); }
            set { w_angleSelect.Value = Math.Round(value, DecimalPlaces); }
        }

        [Category("Rotax")]
        public int DecimalPlaces
        {
            get { return s_decimalPlaces; }
            set
            {
                // Negative counts are ignored, because Math.Round and the "f" format both reject
                // them.
                if (value >= 0)
                {
                    s_decimalPlaces = value;
                    // Only the title and rotations are refreshed here; SmallChange and LargeChange
                    // are recomputed only in OnApplyTemplate.
                    UpdateUi();
                }
            }
        }

        [Category("Rotax")]
        public double TickFrequency
        {
            get { return w_angleSelect.TickFrequency; }
            set { w_angleSelect.TickFrequency = value; }
        }

        #endregion    // Public members

        #region Protected members

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            w_angleSelect.SmallChange = 1.0;

            // The step is one unit of the last shown decimal place; for example, DecimalPlaces 2
            // gives SmallChange 0.01 and LargeChange 0.1, while 0 gives 1 and 10.
            if (DecimalPlaces > 0)
            {
                w_angleSelect.SmallChange = Math.Pow(10.0, -DecimalPlaces);
            }

            w_angleSelect.LargeChange = w_angleSelect.SmallChange * 10.0;
        }

        protected override void OnMouseWheel(
            System.Windows.Input.MouseWheelEventArgs e)
        {
            // The wheel event is passed on to the selector without calling the base method, so
            // scrolling anywhere over the control turns the angle.
            w_angleSelect.SendMouseWheelArgs(e);
        }

        #endregion    // Protected members

        #region Private members

        private void UpdateUi()
        {
            // Update the title with the value.
            string format = string.Format("f{0}", DecimalPlaces);
            // The title formats the raw selector value to the fixed precision, so 30 with
            // DecimalPlaces 2 reads "30.00°".
            w_angleSelect.Title = w_angleSelect.Value.ToString(format) +
                DEGREE_SYMBOL;

            // Update the roatation transforms.
            w_centreLineRotate.Angle = Value;
            // The rotations use the rounded Value, so the line and image turn in steps of the
            // chosen precision.
            w_deviceImageRotate.Angle = Value;
        }

        private void Event_ValueChanged(object sender, RoutedEventArgs e)
        {
            UpdateUi();
        }

        #endregion    // Private members

        #region Private Data Members

        /// <summary>
        /// Defaults to 0, meaning whole degrees until DecimalPlaces is set.
        /// </summary>
        private int s_decimalPlaces;
        private DegreeBackgorunds s_background;

        #endregion    // Private Data Members
    }
}
