namespace Zalvazo.Branding.Mainstream.ViewModels
{
    using Zalvazo.WPF_ControlLib.MVVM;

    /// <summary>
    /// Interface for a setting trait.
    /// </summary>
    public interface ISettingItemViewModel
    {
        /// <summary>
        /// Gets a value indicating whether device is available
        /// </summary>
        bool DeviceAvailable { get; }

        /// <summary>
        /// Gets the display Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the apply command.
        /// </summary>
        DelegateCommand Apply { get; }

        /// <summary>
        /// Gets the reset command.
        /// </summary>
        DelegateCommand Reset { get; }

        /// <summary>
        /// sets the factory default values
        /// </summary>
        void ResetToFactoryDefaults();

        /// <summary>
        /// gets the latest values if any
        /// </summary>
        void GetLatestValues();

    }
}
