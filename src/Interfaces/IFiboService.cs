using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces
{
    /// <summary>
    /// Interface to be have a WCF WebService for the Fibonacci Service
    /// </summary>
    [ServiceContract]
    public interface IFiboService
    {
        /// <summary>
        /// Defines how to get configuration from server
        /// </summary>
        /// <param name="version">Management info version</param>
        /// <param name="productNumber">HP product number</param>
        /// <param name="firmwareRevision">HP firmware revision</param>
        /// <param name="serialNumber">HP serial number</param>
        /// <returns>Server json configuration</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "df and ecf, reviewed. It is OK")]
        [ServiceKnownType(typeof(FibConfigurationDefaultXDM))]
        [ServiceKnownType(typeof(FibConfigurationDefaultLEDM))]
        [ServiceKnownType(typeof(FibConfigurationDefaultXDMMock))]
        [ServiceKnownType(typeof(FibConfigurationDefaultLEDMMock))]
        [OperationContract]
        [WebGet(UriTemplate = "config/get-configuration-profile?version={version}&productnumber={productNumber}&fwrevision={firmwareRevision}&serialnumber={serialNumber}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FibConfiguration GetConfigurationProfile(string version, string productNumber, string firmwareRevision, string serialNumber);

        /// <summary>
        /// Defines how to get white list from server
        /// </summary>
        /// <param name="version">Management info version</param>
        /// <returns>Server json whitelist</returns>
        [ServiceKnownType(typeof(FibWhitelistDefault))]
        [OperationContract]
        [WebGet(UriTemplate = "config/get-PU-printers-white-list?version={version}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FibWhitelist GetWhitelist(string version);

        /// <summary>
        /// Defines how to send Fibonacci info to server
        /// </summary>
        /// <param name="data">info data stream</param>
        /// <returns>FibDataResponse object from fibonacci server</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FibDataResponse SendFiboInfo(Stream data);
    }
}
