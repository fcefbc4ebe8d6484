using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Branding.Mainstream.Models.Device;

namespace Zalvazo.Branding.Mainstream.Components.DpiMultiply
{
    /// <summary>
    /// Control that displays dpi levels with their current and multiplied values.
    /// </summary>
    public class DpiMultiplyControl : Control
    {
        /// <summary>
        /// Gets or sets the list of multiplied Dpi values.
        /// </summary>
        [Category("Dpi Multiply")]
        [Description("List of items that need to be displayed")]
        public List<MultipliedDpiValueContainer> MultipliedDpiValues
        {
            // The default value is a single list shared by every control that has no list of its
            // own. Assign a new list rather than adding items to the default one.
            get => (List<MultipliedDpiValueContainer>)this.GetValue(MultipliedDpiValuesProperty);
            // XAML bindings and styles call SetValue directly, so any logic added to this wrapper
            // is skipped for them.
            set => this.SetValue(MultipliedDpiValuesProperty, value);
        }

        /// <summary>
        /// Gets or sets the string for the current Dpi Column.
        /// </summary>
        [Category("Dpi Multiply")]
        [Description("String for the column that shows unmultiplied DPI values")]
        public string CurrentString
        {
            // This falls back to "Current" when no value is set, so the column header is never
            // empty by default.
            get => (string)this.GetValue(CurrentStringProperty);
            set => this.SetValue(CurrentStringProperty, value);
        }

        /// <summary>
        /// Gets or sets the string for the multiplied Dpi Column.
        /// </summary>
        [Category("Dpi Multiply")]
        [Description("String for the column that shows multiplied DPI values")]
        public string MultipliedString
        {
            // This falls back to "Multiplied" unless a value is set locally, by a style or by a
            // binding.
            get => (string)this.GetValue(MultipliedStringProperty);
            set => this.SetValue(MultipliedStringProperty, value);
        }

        /// <summary>
        /// Gets or sets the string for the DpiMode Column.
        /// </summary>
        [Category("Dpi Multiply")]
        [Description("String for the column that shows the dpi level number")]
        public string DpiModeString
        {
            // This falls back to "D.P.I. Mode" when no header text is given.
            get => (string)this.GetValue(DpiModeStringProperty);
            // Keep the wrapper limited to SetValue, because WPF bypasses it when it sets the
            // property from markup.
            set => this.SetValue(DpiModeStringProperty, value);
        }

        /// <summary>
        /// The dependency property for <see cref="MultipliedDpiValues"/>.
        /// </summary>
        public static readonly DependencyProperty MultipliedDpiValuesProperty = DependencyProperty.Register(
                "MultipliedDpiValues",
                typeof(List<MultipliedDpiValueContainer>),
                typeof(DpiMultiplyControl),
                new FrameworkPropertyMetadata(new List<MultipliedDpiValueContainer>()));

        /// <summary>
        /// The dependency property for <see cref="CurrentString"/>.
        /// </summary>
        public static readonly DependencyProperty CurrentStringProperty = DependencyProperty.Register(
            "CurrentString",
            typeof(string),
            typeof(DpiMultiplyControl),
            new FrameworkPropertyMetadata("Current"));

        /// <summary>
        /// The dependency property for <see cref="MultipliedString"/>.
        /// </summary>
        public static readonly DependencyProperty MultipliedStringProperty = DependencyProperty.Register(
            "MultipliedString",
            typeof(string),
            typeof(DpiMultiplyControl),
            new FrameworkPropertyMetadata("Multiplied"));

        /// <summary>
        /// The dependency property for <see cref="DpiModeString"/>.
        /// </summary>
        public static readonly DependencyProperty DpiModeStringProperty = DependencyProperty.Register(
            "DpiModeString",
            typeof(string),
            typeof(DpiMultiplyControl),
            new FrameworkPropertyMetadata("D.P.I. Mode"));

        /// <summary>
        /// Initializes static members of the <see cref="DpiMultiplyControl"/> class.
        /// </summary>
        static DpiMultiplyControl()
        {
            // Without this, the control uses the base Control style, which has no template, so
            // nothing renders. With it, WPF looks up the style keyed by this type in the theme
            // resources.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(DpiMultiplyControl),
                new FrameworkPropertyMetadata(typeof(DpiMultiplyControl)));
        }
    }
}
