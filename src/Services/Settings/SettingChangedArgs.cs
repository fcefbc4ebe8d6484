/*
 * Event data for SettingChanged, carrying the feature ID of the setting that was read or written.
 */
using System;

namespace Zalvazo.Branding.Mainstream.Services.Settings
{
    public class SettingChangedArgs : EventArgs
    {
        public SettingChangedArgs(byte featureChanged)
        {
            FeatureChanged = featureChanged;
        }

        public byte FeatureChanged { get; private set; }
    }
}
