/*
 * Shows two sliders, one per mouse axis, each with a label giving its position as a percentage of
 * its range. Public properties read and write each slider's value and limits as whole numbers;
 * while they do, m_sendEvents is cleared, so the slider change handlers still refresh the label
 * but do not raise MouseXValueUpdated or MouseYValueUpdated. Those events therefore fire only for
 * changes not made through these properties. Disabling an axis turns off its grid and empties its
 * label, and OnApplyTemplate fills the labels and localized text once the template is ready.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream
{
   /// <summary>
   /// Interaction logic for MouseAxesSensitivity.xaml
   /// </summary>
   public partial class MouseAxesSensitivity : UserControl
   {
      #region Private Members
      /// <summary>
      /// False only inside the property setters below, to keep changes made from code from raising
      /// the axis events.
      /// </summary>
      private bool m_sendEvents = true;
      #endregion


      public MouseAxesSensitivity()
      {
         InitializeComponent();
      }

      #region Events
      public event EventHandler MouseXValueUpdated;
      public event EventHandler MouseYValueUpdated;
      #endregion


      #region Properties
      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("X Axis Value")]
      public uint XAxisValue
      {
         get
         {
            // The cast drops any fraction of the slider's double value, so 42.7 reads as 42.
            return (uint)this.w_xAxisSlider.Value;
         }
         set
         {
            // Only values above Maximum are clamped here; for example 300 with a maximum of 200 is
            // stored as 200.
            if (value > this.w_xAxisSlider.Maximum)
            {
               value = (uint)this.w_xAxisSlider.Maximum;
            }

            this.m_sendEvents = false;
            this.w_xAxisSlider.Value = value;
            this.m_sendEvents = true;

            this.UpdateXAxisLabel();
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("X Axis Minimum")]
      public uint XAxisMinimum
      {
         get
         {
            return (uint)this.w_xAxisSlider.Minimum;
         }
         set
         {
            // Changing a limit can move the slider's value into the new range and raise
            // ValueChanged, so events are held off here too.
            this.m_sendEvents = false;
            this.w_xAxisSlider.Minimum = value;
            this.m_sendEvents = true;
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("X Axis Maximum")]
      public uint XAxisMaximum
      {
         get
         {
            return (uint)this.w_xAxisSlider.Maximum;
         }
         set
         {
            this.m_sendEvents = false;
            this.w_xAxisSlider.Maximum = value;
            this.m_sendEvents = true;
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("Disable X Axis")]
      public bool DisableXAxis
      {
         get
         {
            // The disabled state lives on the axis grid itself, so this reads back whatever last
            // set its IsEnabled.
            return !this.w_xAxisGrid.IsEnabled;
         }
         set
         {
            this.w_xAxisGrid.IsEnabled = !value;
            this.UpdateXAxisLabel();
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("Y Axis Value")]
      public uint YAxisValue
      {
         get
         {
            return (uint)this.w_yAxisSlider.Value;
         }
         set
         {
            if (value > this.w_yAxisSlider.Maximum)
            {
               value = (uint)this.w_yAxisSlider.Maximum;
            }

            this.m_sendEvents = false;
            this.w_yAxisSlider.Value = value;
            this.m_sendEvents = true;

            this.UpdateYAxisLabel();
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("Y Axis Minimum")]
      public uint YAxisMinimum
      {
         get
         {
            return (uint)this.w_yAxisSlider.Minimum;
         }
         set
         {
            this.m_sendEvents = false;
            this.w_yAxisSlider.Minimum = value;
            this.m_sendEvents = true;
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("Y Axis Maximum")]
      public uint YAxisMaximum
      {
         get
         {
            return (uint)this.w_yAxisSlider.Maximum;
         }
         set
         {
            this.m_sendEvents = false;
            this.w_yAxisSlider.Maximum = value;
            this.m_sendEvents = true;
         }
      }

      [System.ComponentModel.Category("MouseAxes")]
      [System.ComponentModel.DisplayName("Disable Y Axis")]
      public bool DisableYAxis
      {
         get
         {
            return !this.w_yAxisGrid.IsEnabled;
         }
         set
         {
            this.w_yAxisGrid.IsEnabled = !value;
            this.UpdateYAxisLabel();
         }
      }
      #endregion

      #region Public Methods
      public void ApplyLocalizationStrings()
      {
         this.w_xAxisLabel.Content = Pr0fileEditorForms.Localize.MouseX;
         this.w_yAxisLabel.Content = Pr0fileEditorForms.Localize.MouseY;
         this.w_title.Content = Pr0fileEditorForms.Localize.MouseAxisSensitivity;
         this.w_xMin.Content = Pr0fileEditorForms.Localize.Min;
         this.w_xMax.Content = Pr0fileEditorForms.Localize.Max;
         this.w_yMin.Content = Pr0fileEditorForms.Localize.Min;
         this.w_yMax.Content = Pr0fileEditorForms.Localize.Max;
      }
      #endregion

      /// <summary>
      /// Runs once the template is applied, so the labels show values set earlier and the localized
      /// text is filled in.
      /// </summary>
      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         this.UpdateXAxisLabel();
         this.UpdateYAxisLabel();
         this.ApplyLocalizationStrings();
      }

      #region Private Methods
      private void UpdateXAxisLabel()
      {
         // A disabled axis shows no percentage at all.
         if (this.DisableXAxis == true)
         {
            this.w_xAxisValueLabel.Content = string.Empty;
            return;
         }
         this.w_xAxisValueLabel.Content = this.CalculatePercentageValue((uint)this.w_xAxisSlider.Value, (uint)this.w_xAxisSlider.Minimum, (uint)this.w_xAxisSlider.Maximum);
      }

      private void UpdateYAxisLabel()
      {
         if (this.DisableYAxis == true)
         {
            this.w_yAxisValueLabel.Content = string.Empty;
            return;
         }
         this.w_yAxisValueLabel.Content = this.CalculatePercentageValue((uint)this.w_yAxisSlider.Value, (uint)this.w_yAxisSlider.Minimum, (uint)this.w_yAxisSlider.Maximum);
      }

      /// <summary>
      /// Returns the value's place in the range as a truncated whole percent: minimum 0, maximum
      /// 200 and value 50 give 100/200 times 50, which is 25. Equal limits return 100 before any
      /// division by zero can happen.
      /// </summary>
      private uint CalculatePercentageValue(uint value, uint minimum, uint maximum)
      {
         if (minimum == maximum)
         {
            return 100;
         }

         // The subtraction runs on uint, so a value below minimum wraps; the unchecked cast to int
         // turns it back into a negative offset, for example value 5 with minimum 10 gives -5.
         Int32 l_span = (int)((maximum - minimum));
         Int32 l_offset = (int)((value - minimum));

         Int32 l_percent = (int)((100.0f / l_span) * l_offset);
         // A negative result is made positive, so with a span of 100 the offset of -5 above shows
         // as 5.
         if (l_percent < 0)
         {
            l_percent *= -1;
         }
         return ((uint)l_percent);
      }
      #endregion

      #region EventHandlers
      private void Event_XAxisSlider_ValueChanged(object sender, RoutedEventArgs e)
      {
         this.UpdateXAxisLabel();
         // The label is refreshed on every change, but the event is raised, with null event args,
         // only when the change did not come through a property setter.
         if (MouseXValueUpdated != null && this.m_sendEvents == true)
         {
            this.MouseXValueUpdated(this, null);
         }
      }

      private void Event_YAxisSlider_ValueChanged(object sender, RoutedEventArgs e)
      {
         this.UpdateYAxisLabel();
         if (MouseYValueUpdated != null && this.m_sendEvents == true)
         {
            this.MouseYValueUpdated(this, null);
         }
      }
      #endregion
   }
}
