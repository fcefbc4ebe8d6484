namespace Zalvazo.Branding.Mainstream.Models.Device
{
    /// <summary>
    /// A setting that can be reset to a factory default.
    /// </summary>
    public interface ISetting
    {
        /// <summary>
        /// Reset the setting to the factory default.
        /// </summary>
        void FactoryDefault();
    }
}
