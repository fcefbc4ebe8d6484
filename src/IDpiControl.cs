using System;
using Zalvazo.Devices.Sensors;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interface for DPI control changed.
    /// </summary>
    public interface IDpiControl
    {
        /// <summary>
        /// Event triggered when DPI values are set.
        /// </summary>
        event EventHandler<DpiEventArgs> DpiChanged;

        /// <summary>
        /// Event triggered when DPI mode is set.
        /// </summary>
        event EventHandler DpiModeChanged;

        /// <summary>
        /// Gets the Dpi values.
        /// </summary>
        DpiValue[] DpiValues { get; }

        /// <summary>
        /// Sets the DPI values.
        /// </summary>
        /// <param name="values">DPI values.</param>
        void SetValues(DpiValue[] values);
    }
}
