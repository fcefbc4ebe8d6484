/*
 * Lets the user choose one of four poll rates with radio buttons and exposes the choice as an Hz
 * value. PollRateChanged attaches subscribers directly to each button's Checked event, so a
 * handler sees the newly checked button as sender and must read Value to get the rate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Branding.Mainstream;
using Zalvazo.Devices.Sensors.PollRate;

namespace Zalvazo.Branding.Mainstream
{
   /// <summary>
   /// Interaction logic for PollRate.xaml
   /// </summary>
   public partial class PollRate : UserControl
   {
      public PollRate()
      {
         InitializeComponent();       
         
         // A per-instance group name keeps these four buttons exclusive only among themselves, not
         // with other copies of this control.
         String l_groupName = Guid.NewGuid().ToString();

         this.w_125Radio.GroupName = l_groupName;
         this.w_250Radio.GroupName = l_groupName;
         this.w_500Radio.GroupName = l_groupName;
         this.w_1000Radio.GroupName = l_groupName;
      }

      #region Events
      public event RoutedEventHandler PollRateChanged
      {
         add
         {
            this.w_125Radio.Checked += value;
            this.w_250Radio.Checked += value;
            this.w_500Radio.Checked += value;
            this.w_1000Radio.Checked += value;
         }
         remove
         {
            this.w_125Radio.Checked -= value;
            this.w_250Radio.Checked -= value;
            this.w_500Radio.Checked -= value;
            this.w_1000Radio.Checked -= value;
         }
      }
      #endregion

      #region Properties
      public Hz Value
      {
         get
         {
            // (Hz)0 is returned when no button is checked.
            Hz l_hz = (Hz)0;

            if (this.w_125Radio.IsChecked == true)
            {
               l_hz = Hz.Num125;
            }
            else if (this.w_250Radio.IsChecked == true)
            {
               l_hz = Hz.Num250;
            }
            else if (this.w_500Radio.IsChecked == true)
            {
               l_hz = Hz.Num500;
            }
            else if (this.w_1000Radio.IsChecked == true)
            {
               l_hz = Hz.Num1000;
            }

            return l_hz;
         }
         set
         {
            // Checking one button unchecks the others in the group; any Hz not listed leaves the
            // current choice as it is, and nothing here clears all four.
            switch(value)
            {
               case Hz.Num125:
                  this.w_125Radio.IsChecked = true;
                  break;

               case Hz.Num250:
                  this.w_250Radio.IsChecked = true;
                  break;

               case Hz.Num500:
                  this.w_500Radio.IsChecked = true;
                  break;

               case Hz.Num1000:
                  this.w_1000Radio.IsChecked = true;
                  break;
            }
         }
      }
      #endregion      
   }
}
