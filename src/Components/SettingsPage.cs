/*
 * A lookless settings control that exposes a collection of setting item view models, two commands
 * and two caption strings as dependency properties, so that a template and its bindings supply the
 * content, actions and wording. The static constructor registers every property and then points
 * the default style key at this type. The CLR properties only forward to GetValue and SetValue.
 * Nothing visible is coded here; all of it comes from the style resolved for this type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvazo.Branding.Mainstream.ViewModels;

namespace Zalvazo.Branding.Mainstream.Components
{
    public class SettingsPage : Control
    {
        public static readonly DependencyProperty SettingComponentsSourceProperty;
        public static readonly DependencyProperty WindowsSettingsCommandProperty;
        public static readonly DependencyProperty ResetToFactoryDefaultsCommandProperty;
        public static readonly DependencyProperty WindowsMouseSettingStringProperty;
        public static readonly DependencyProperty ResetToFactoryStringProperty;

        /// <summary>
        /// Runs once, before any instance exists, so every static property field is assigned before
        /// a wrapper reads it. Each registered name matches its CLR property, so XAML and bindings
        /// resolve the same entry. Overriding DefaultStyleKey afterwards makes WPF template this
        /// control with the theme style keyed by SettingsPage rather than the one for Control.
        /// </summary>
        static SettingsPage()
        {
            // Define dependency properties
            SettingComponentsSourceProperty = DependencyProperty.Register("SettingComponentsSource", typeof(IEnumerable<ISettingItemViewModel>), typeof(SettingsPage), new UIPropertyMetadata());
            // Command properties have no default, so they read null until a binding or setter
            // supplies one.
            WindowsSettingsCommandProperty = DependencyProperty.Register("WindowsSettingsCommand", typeof(ICommand), typeof(SettingsPage), new FrameworkPropertyMetadata());
            ResetToFactoryDefaultsCommandProperty = DependencyProperty.Register("ResetToFactoryDefaultsCommand", typeof(ICommand), typeof(SettingsPage), new FrameworkPropertyMetadata());
            // These defaults are the caption text used until a consumer assigns other strings.
            WindowsMouseSettingStringProperty = DependencyProperty.Register("WindowsMouseSettingString", typeof(String), typeof(SettingsPage), new UIPropertyMetadata("Windows Mouse Settings"));
            ResetToFactoryStringProperty = DependencyProperty.Register("ResetToFactoryString", typeof(String), typeof(SettingsPage), new UIPropertyMetadata("Reset To Factory Defaults"));


            // Override Styling
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsPage), new FrameworkPropertyMetadata(typeof(SettingsPage)));
        }
        
        #region CLR Members

        /// <summary>
        /// Bindings and XAML set dependency properties through SetValue directly, so any logic
        /// added to these wrappers would be skipped.
        /// </summary>
        public IEnumerable<ISettingItemViewModel> SettingComponentsSource
        {
            get { return (IEnumerable<ISettingItemViewModel>)GetValue(SettingComponentsSourceProperty); }
            set { SetValue(SettingComponentsSourceProperty, value); }
        }

        public ICommand WindowsSettingsCommand
        {
            get { return (ICommand)GetValue(WindowsSettingsCommandProperty); }
            set { SetValue(WindowsSettingsCommandProperty, value); }
        }

        public ICommand ResetToFactoryDefaultsCommand
        {
            get { return (ICommand)GetValue(ResetToFactoryDefaultsCommandProperty); }
            set { SetValue(ResetToFactoryDefaultsCommandProperty, value); }
        }

        public String WindowsMouseSettingString
        {
            get { return (String)GetValue(WindowsMouseSettingStringProperty); }
            set { SetValue(WindowsMouseSettingStringProperty, value); }
        }

        public String ResetToFactoryString
        {
            get { return (String)GetValue(ResetToFactoryStringProperty); } 
            set { SetValue(ResetToFactoryStringProperty, value); }
        }

        #endregion

    }
}
