namespace Zalvazo.Branding.Mainstream.Models.Device
{
    /// <summary>
    /// A device setting.
    /// </summary>
    public interface IHidSetting : ISetting
    {
        /// <summary>
        /// Gets the feature id that this setting relates to.
        /// </summary>
        byte FeatureId { get; }

        /// <summary>
        /// Serialize the setting in to an array of bytes.
        /// </summary>
        /// <returns>The byte array.</returns>
        byte[] Serialize();

        /// <summary>
        /// Deserialize the array of bytes in to the setting.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        void Deserialize(byte[] bytes);
    }
}
