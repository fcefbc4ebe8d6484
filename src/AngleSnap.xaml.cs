/*
 * Provides an on/off switch made of two radio buttons, w_on and w_off, that share one group so at
 * most one is checked. The events and IsAngleSnapOn forward straight to those buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pr0fileEditorForms;
using Zalvazo.Helpers;

namespace Zalvazo.Branding.Mainstream {
    public partial class AngleSnap : UserControl {
        public AngleSnap() {
            this.InitializeComponent();
            // A fresh GUID as the group name keeps each instance's pair apart from other
            // AngleSnaps in the same window, so toggling one never unchecks another's buttons.
            w_on.GroupName = Guid.NewGuid().ToString();
            w_off.GroupName = w_on.GroupName;
        }

        public event RoutedEventHandler OnChecked {
            add { w_on.Checked += value; }
            remove { w_on.Checked -= value; }
        }

        public event RoutedEventHandler OffChecked {
            add { w_off.Checked += value; }
            remove { w_off.Checked -= value; }
        }

        /// <summary>
        /// Fires when either button becomes checked, so a handler must read IsAngleSnapOn to tell
        /// which.
        /// </summary>
        public event RoutedEventHandler AngleSnapChanged {
            add {
                w_on.Checked += value;
                w_off.Checked += value;
            }
            remove {
                w_on.Checked -= value;
                w_off.Checked -= value;
            }
        }

        public bool? IsAngleSnapOn {
            get { return w_on.IsChecked; }
            // Any value other than true, including null, checks w_off.
            set {
                if (value == true) {
                    w_on.IsChecked = true;
                } else {
                    w_off.IsChecked = true;
                }
            }
        }

        public void ApplyLocalizationStrings() {
            w_on.Content = Localize.On.ToUpper();
            w_off.Content = Localize.Off.ToUpper();
        }
    }
}
