/*
 * Lets the user pick one of five lift heights with radio buttons and shows an image raised in
 * proportion to the chosen height. Value reads and writes the choice as a LiftHeight.Distance,
 * with 0xFFFF meaning no button is checked. LiftHeightChanged passes subscribers straight to each
 * button's Checked event. UpdateUi rebuilds the image's margin from the stored ImageMargin plus an
 * offset taken from Value, whenever ImageMargin is set or a button becomes checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.Branding.Mainstream
{
   /// <summary>
   /// Interaction logic for LiftHeight_PLN2036.xaml
   /// </summary>
   public partial class LiftHeight_PLN2036 : UserControl
   {
      /// <summary>
      /// Base margin set by callers; the image's real margin is this plus the lift offset, so it is
      /// kept apart and offsets do not pile up on repeated updates.
      /// </summary>
      private Thickness s_imageMargin;

      public LiftHeight_PLN2036()
      {
         InitializeComponent();

         // A fresh group name per instance keeps these buttons exclusive among themselves without
         // unchecking the buttons of other copies of this control in the same window.
         String l_groupName = Guid.NewGuid().ToString();

         w_liftOffHeight200.GroupName = l_groupName;
         w_liftOffHeight350.GroupName = l_groupName;
         w_liftOffHeight500.GroupName = l_groupName;
         w_liftOffHeight700.GroupName = l_groupName;
         w_liftOffHeight1000.GroupName = l_groupName;
      }

      /// <summary>
      /// Handlers go onto every button's Checked event, so a handler fires once with the newly
      /// checked RadioButton as sender; clearing all buttons through Value raises nothing.
      /// </summary>
      public event RoutedEventHandler LiftHeightChanged
      {
         add
         {
            w_liftOffHeight200.Checked += value;
            w_liftOffHeight350.Checked += value;
            w_liftOffHeight500.Checked += value;
            w_liftOffHeight700.Checked += value;
            w_liftOffHeight1000.Checked += value;
         }
         remove
         {
            w_liftOffHeight200.Checked -= value;
            w_liftOffHeight350.Checked -= value;
            w_liftOffHeight500.Checked -= value;
            w_liftOffHeight700.Checked -= value;
            w_liftOffHeight1000.Checked -= value;
         }
      }

      #region Properties
      [System.ComponentModel.Category("LiftHeight")]
      public Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance Value
      {
         get
         {
            // Starts at 0xFFFF, which is returned when no button is checked; the setter treats the
            // same value as a request to clear all buttons.
            Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance l_dist =
               (Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance)0xFFFF;

            if (this.w_liftOffHeight200.IsChecked == true)
            {
               l_dist = Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.TwentyMillimeters;
            }
            else if (this.w_liftOffHeight350.IsChecked == true)
            {
               l_dist = Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.ThirtyFiveMillimeters;
            }
            else if (this.w_liftOffHeight500.IsChecked == true)
            {
               l_dist = Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.FiftyMillimeters;
            }
            else if (this.w_liftOffHeight700.IsChecked == true)
            {
               l_dist = Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.SeventyMilimeters;
            }
            else if (this.w_liftOffHeight1000.IsChecked == true)
            {
               l_dist = Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.OneHundredMilimeters;
            }

            return l_dist;
         }
         set
         {
            // Checking one button unchecks the rest through the shared group name; a Distance not
            // listed here leaves the buttons as they are.
            switch (value)
            {
               case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.TwentyMillimeters:
                  this.w_liftOffHeight200.IsChecked = true;
                  break;

               case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.ThirtyFiveMillimeters:
                  w_liftOffHeight350.IsChecked = true;
                  break;

               case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.FiftyMillimeters:
                  w_liftOffHeight500.IsChecked = true;
                  break;

               case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.SeventyMilimeters:
                  w_liftOffHeight700.IsChecked = true;
                  break;

               case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.OneHundredMilimeters:
                  w_liftOffHeight1000.IsChecked = true;
                  break;

               // Each button is cleared by hand, since the group only unchecks others when one of
               // them becomes checked.
               case (Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance)0xFFFF:
                  w_liftOffHeight200.IsChecked = false;
                  w_liftOffHeight350.IsChecked = false;
                  w_liftOffHeight500.IsChecked = false;
                  w_liftOffHeight700.IsChecked = false;
                  w_liftOffHeight1000.IsChecked = false;
                  break;
            }
         }
      }

      [System.ComponentModel.Category("LiftHeight")]
      public ImageSource Image
      {
         get
         {
            return this.w_image.Source;
         }
         set
         {
            this.w_image.Source = value;
         }
      }

      [System.ComponentModel.Category("LiftHeight")]
      public Thickness ImageMargin
      {
         get
         {
            return this.s_imageMargin;
         }
         set
         {
            this.s_imageMargin = value;
            this.UpdateUi();
         }
      }
      #endregion

      #region Private Methods
      private void UpdateUi()
      {
         // Stays 0 when no button is checked, which leaves the image at its base margin.
         double l_liftOffset = 0.0;
         switch (this.Value)
         {
            case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.TwentyMillimeters:
               l_liftOffset = 2;
               break;

            case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.ThirtyFiveMillimeters:
               l_liftOffset = 3.5;
               break;

            case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.FiftyMillimeters:
               l_liftOffset = 5;
               break;

            case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.SeventyMilimeters:
               l_liftOffset = 7;
               break;

            case Zalvazo.Devices.Sensors.PLN2036.LiftHeight.Distance.OneHundredMilimeters:
               l_liftOffset = 10;
               break;
         }

         // The chosen offset is doubled before use: for FiftyMillimeters 5 becomes 10, so a base
         // bottom margin of 4 turns into 14.
         l_liftOffset *= 2;
         this.w_image.Margin = new Thickness(this.ImageMargin.Left, this.ImageMargin.Top, this.ImageMargin.Right, this.ImageMargin.Bottom + l_liftOffset);
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Recomputes the image margin after a button becomes checked, so the picture follows the
      /// choice.
      /// </summary>
      private void Event_LiftOffHeight_Checked(object sender, RoutedEventArgs e)
      {
         this.UpdateUi();
      }
      #endregion
   }
}
