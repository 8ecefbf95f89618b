using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces
{
    /// <summary>
    /// Provides the helper methods to prepare the Fibonacci data
    /// </summary>
    public interface IFiboHelper
    {
        /// <summary>
        /// Gets or sets the type of the configuration (XDM - LEDM) 
        /// </summary>
        FiboHelperConfigurationType ConfigurationType { get; set; }

        /// <summary>
        /// Anonymize all data that could contain confidential sensitive information
        /// </summary>
        /// <param name="doc">XmlDocument object</param>
        /// <param name="keyTree">The key tree will be located the attribute to anonymize</param>
        /// <param name="elementsToAnonymize">List of Messages item to anonymize</param>
        /// <param name="elementsToRemove">List of Messages item to remove</param>
        /// <returns>Converted XmlDocument object with sensitive data anonymized</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "List element is required instead of Collection")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Anonymize, reviewed. It is OK")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Anonymized data", Justification = "Using Anonymized data to get anonymous data.")]
        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Xml.XmlNode", Justification = "Exception is required because we cannot use IXPathNavigable.")]
        XmlDocument AnonymousUsageData(XmlDocument doc, string keyTree, List<string> elementsToAnonymize, List<string> elementsToRemove);

        /// <summary>
        /// Removes all confidential information
        /// </summary>
        /// <param name="content">String to remove component information</param>
        /// <param name="replaceSerialNumberByUUID">Replace the serial number by UUID - to monitor the devices</param>
        /// <returns>String modified</returns>
        string RemoveConfidentialInformation(string content, bool replaceSerialNumberByUUID);

        /// <summary>
        /// Removes a complete tag - componetn tag - from a document converted to string.
        /// </summary>
        /// <param name="document">Content document</param>
        /// <param name="tag">Tag to remove</param>
        /// <returns>Contents document without the component data.</returns>
        string RemoveCompleteTag(string document, string tag);

        /// <summary>
        /// Initializes all references data for the CIP and Nallowlist access
        /// </summary>
        /// <param name="productNumber">HP Product Number</param>
        /// <param name="serialNumber">HP Serial Number</param>
        /// <param name="firmwareVersion">HP Firmware Version</param>
        void InitializeFiboHelper(string productNumber, string serialNumber, string firmwareVersion);

        /// <summary>
        /// Gets the servers where the device can send information.
        /// </summary>
        /// <returns>A list of servers</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Exception is required because it cannot be a property.")]
        Collection<string> GetFiboSources();
    }
}
