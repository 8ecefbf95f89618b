namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces
{
    /// <summary>
    /// The available configuration types for the Fibonacci device
    /// </summary>
    public enum FiboHelperConfigurationType
    {
        /// <summary>
        /// Selects which configuration profile type a device uses; the sender always passes XDM.
        /// </summary>
        LEDM,
        XDM
    }

    /// <summary>
    /// Interface for Fibonacci Device Classes
    /// </summary>
    public interface IFiboDevice
    {
        /// <summary>
        /// Gets FiboDevice identifier
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Gets or sets the content of the packet that will be sent
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether merge usage data with confidential information
        /// </summary>
        bool HideConfidentialInformation { get; set; }

        /// <summary>
        /// Gets the product number
        /// </summary>
        string ProductNumber { get; }

        /// <summary>
        /// Gets the serial number
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets the firmware version
        /// </summary>
        string FWVersion { get; }

        /// <summary>
        /// Builds the packet content that NFiboSender.MakeFiboPacket or SendWCF later sends.
        /// </summary>
        string MakeFiboContent();

        /// <summary>
        /// Reads the file locally and if the fibonacci content is valid, the Content will be overritten
        /// </summary>
        /// <param name="fiboContentLocalPath">Local fibonacci content file path</param>
        /// <returns>The fibonacci content local</returns>
        string ReadLocalFiboContent(string fiboContentLocalPath);

        /// <summary>
        /// Gets the configuration profile type
        /// </summary>
        FiboHelperConfigurationType ConfigurationProfileType { get; }
    }
}
