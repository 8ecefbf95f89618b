using log4net;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;

using Com.Hp.Evraria.Briberix.Pu.Nfib.Business;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
using Com.Hp.Evraria.Briberix.Pu.Nfib.PrinterUtilityUUID;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Services;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Sender
{
    /// <summary>
    /// Creates an Fibonacci Sender object.
    /// </summary>
    public class NFiboSender
    {
        /// <summary>
        /// The Fibonacci sender data response information received from server
        /// </summary>
        private FibDataResponse jsonDataResponseInfo;

        /// <summary>
        /// The application name string to store fibs logs
        /// </summary>
        private string applicationName;

        /// <summary>
        /// Fibonacci log4net class
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// Fibonacci Sender Configurator alllows to manage configuration values
        /// </summary>
        private NFiboSenderConfigurator configurator = new NFiboSenderConfigurator();

        /// <summary>
        /// The UUID configurator
        /// </summary>
        private NFiboUUIDConfigurator configuratorUUID = new NFiboUUIDConfigurator();

        /// <summary>
        /// Initializes a new instance of the NFiboSender class using a application name string.
        /// </summary>
        /// <param name="applicationName">Application Name of the application that is using Fibonacci utility</param>
        public NFiboSender(string applicationName)
        {
            // Both config files are loaded here, so a sender built with an application name can
            // read sender and UUID settings before any send.
            logger.Info("NFiboSender instance created with application name string");

            // Setting the application name
            this.applicationName = applicationName;

            // The app.config file will be opened to load policies and server configured
            configurator.LoadConfiguration(applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);

            // Load the UUID config file
            configuratorUUID.LoadConfiguration(applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);
        }

        /// <summary>
        /// Initializes a new instance of the NFiboSender class.
        /// </summary>
        public NFiboSender()
        {
            // Only the sender configuration is loaded here; the UUID configurator is loaded later
            // by SendWCF and ConfigureDefaultRequest before its value is read.
            logger.Info("NFiboSender instance created without application name string");

            // Setting application
            applicationName = null;

            // The app.config file will be opened to load policies and server configured
            configurator.LoadConfiguration(null, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);
        }

        /// <summary>
        /// Gets or sets the data response received from the server
        /// </summary>
        public FibDataResponse JsonDataResponseInfo
        {
            get
            {
                return jsonDataResponseInfo;
            }

            set
            {
                jsonDataResponseInfo = value;
            }
        }

        /// <summary>
        /// Creates the Fibonacci packet
        /// </summary>
        /// <param name="data">The resources data</param>
        /// <returns>An byte array that contains the resources data</returns>
        public static byte[] MakeFiboPacket(string data)
        {
            byte[] buffer = null;
            // An empty string is rejected the same way as null, so the method never returns a null
            // buffer.
            if (data != null && data.Length > 0)
            {
                // The payload is sent as a URL-encoded form field, so "a&b" becomes
                // "XML_String=a%26b" before encoding.
                data = "XML_String=" + WebUtility.UrlEncode(data);
                // The encoded field is plain ASCII: other characters are percent escapes of their
                // UTF-8 bytes.
                buffer = Encoding.ASCII.GetBytes(data);

                // Fibonacci log information request
                logger.Info("Fibo packet created: \n" + data);
            }
            else
            {
                throw new ArgumentNullException("data");
            }

            return buffer;
        }

        /// <summary>
        /// Sends the fibonacci packet to the server using a WCF method.
        /// </summary>
        /// <param name="data">The resources data</param>
        /// <param name="addressName">Name of the service</param>
        /// <param name="httpDestination">The complete http destination</param>
        /// <returns>True if the data was sent successfully, otherwise a WebException is thrown</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The Dispose is called in the finally.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is required because we don't know the type of the exception.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "All namespace are needed.")]
        public bool SendWCF(string data, string addressName, string httpDestination)
        {
            bool returnValue = false;
            // Stays Unknown when any argument is null or empty, which makes the method throw
            // WebException without trying to send.
            var errorCode = HPFiboError.Unknown;

            if (!string.IsNullOrEmpty(data) && !string.IsNullOrEmpty(addressName) && !string.IsNullOrEmpty(httpDestination))
            {
                HttpStatusCode httpStatusCode = HttpStatusCode.NotFound;
                FibonacciServiceClient serviceProxy = null;
                IFiboService channel = null;

                // Generate the md5 hash from the packet
                string dataMd5 = NFiboSecureAlgorithms.ConvertStringToMD5Hash(data);

                NFiboBusinessConfigurator businessConfig = new NFiboBusinessConfigurator();
                // Business settings are reloaded on every send, so changes to the profile take
                // effect without creating a new sender.
                businessConfig.LoadConfiguration(this.applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);

                // Load the UUID config file
                this.configuratorUUID.LoadConfiguration(this.applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);

                logger.Info("NFiboSender:SendWCF() - Starting packet sent");

                try
                {
                    // the wcf identification
                    logger.Info("NFiboSender:SendWCF() - CIP config file: " + NFiboConfigurator.ConfigurationServiceClientFileName);
                    logger.Info("NFiboSender:SendWCF() - Address name: " + NFiboConfigurator.AddressName);
                    logger.Info("NFiboSender:SendWCF() - Http destination: " + httpDestination);

                    // Create a proxi
                    serviceProxy = new FibonacciServiceClient(NFiboConfigurator.ConfigurationServiceClientFileName, NFiboConfigurator.AddressName, httpDestination);

                    // Create chanel
                    channel = serviceProxy.CreateChannel();

                    // Create operation context
                    using (new OperationContextScope((IContextChannel)channel))
                    {
                        // Simple Http Headers and params configuration
                        WebOperationContext.Current.OutgoingRequest.ContentType = "text/plain";
                        WebOperationContext.Current.OutgoingRequest.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");
                        WebOperationContext.Current.OutgoingRequest.UserAgent = "Fibonacci for PU Win/4.2";

                        // The server answers 409 when this header does not match the body it
                        // receives.
                        WebOperationContext.Current.OutgoingRequest.Headers.Add(HttpRequestHeader.ContentMd5, dataMd5);

                        // Headers with empty values
                        WebOperationContext.Current.OutgoingRequest.Headers.Add("PPU-Account-ID", null);

                        WebOperationContext.Current.OutgoingRequest.Headers.Add("business_size", businessConfig.GetStringConfigValue("business_size"));
                        WebOperationContext.Current.OutgoingRequest.Headers.Add("business_type", businessConfig.GetStringConfigValue("business_type"));
                        WebOperationContext.Current.OutgoingRequest.Headers.Add("business_region", businessConfig.GetStringConfigValue("business_region"));
                        WebOperationContext.Current.OutgoingRequest.Headers.Add("PrinterUtilityUUID", this.configuratorUUID.GetStringConfigValue("PrinterUtilityUUID"));

                        // data was checked as non-empty above, so the stream is never null here.
                        Stream stream = ConvertStringToStream(data);

                        // Send Data to Server
                        this.JsonDataResponseInfo = channel.SendFiboInfo(stream);

                        // Reading the status only works after the call returns and only inside the
                        // scope; a call that throws goes to the catch blocks and leaves the status
                        // unread.
                        httpStatusCode = WebOperationContext.Current.IncomingResponse.StatusCode;
                        switch (httpStatusCode)
                        {
                            case HttpStatusCode.OK:
                                errorCode = HPFiboError.Success;
                                logger.Info("SENDING: Success sending information to the server: " + httpDestination);
                                logger.Info("HTTP status 200: The request succeeded.");
                                break;

                            case HttpStatusCode.MethodNotAllowed:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 405: Client issues a request using a method (HTTP verb) other than POST.");
                                break;

                            case HttpStatusCode.LengthRequired:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 411: Client did not specify Content-Length.");
                                break;

                            case HttpStatusCode.RequestEntityTooLarge:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 413: Client POST body is longer than can be received or written to file (insufficient server disk space).");
                                break;

                            case HttpStatusCode.Conflict:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 409: Request Content-Length value is different from resulting body file length or request Content-MD5 is different from Body-MD5");
                                break;

                            case HttpStatusCode.InternalServerError:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 500: A generic error has occurred on the server.");
                                break;

                            // Every status other than those listed counts as a communication error
                            // and is logged with the 500 text.
                            default:
                                errorCode = HPFiboError.CommunicationError;
                                logger.Error("SENDING: Error sending information.");
                                logger.Error("HTTP status 500: A generic error has occurred on the server.");
                                break;
                        }
                    }
                }
                catch (ProtocolException protocolException)
                {
                    errorCode = HPFiboError.ServerError;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("Error in sending POST - " + protocolException.Message);
                }
                catch (SerializationException serializationException)
                {
                    errorCode = HPFiboError.InvalidOperation;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("NFiboSender:SendWCF() - " + serializationException.Message);
                }
                catch (ArgumentException argumentException)
                {
                    errorCode = HPFiboError.InvalidOperation;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("NFiboSender:SendWCF() - " + argumentException.Message);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    errorCode = HPFiboError.InvalidOperation;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("NFiboSender:SendWCF() - " + invalidOperationException.Message);
                }
                catch (CommunicationException communicationException)
                {
                    errorCode = HPFiboError.CommunicationError;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("NFiboSender:SendWCF() - " + communicationException.Message);
                }
                catch (TimeoutException timeoutException)
                {
                    errorCode = HPFiboError.CommunicationError;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("NFiboSender:SendWCF() - " + timeoutException.Message);
                }
                catch (Exception exception)
                {
                    // Anything not caught above, such as a configuration failure, is treated as a
                    // server error.
                    errorCode = HPFiboError.ServerError;
                    logger.Error("SENDING: Error sending information.");
                    logger.Error("Error in sending POST - " + exception.Message);
                }
                finally
                {
                    // The property is not cleared before the call, so a failed send can log the
                    // response kept from an earlier call.
                    if (this.JsonDataResponseInfo != null)
                    {
                        logger.Info("Response body from the server fibonacci:");
                        logger.Info("       Body File Name      = [" + this.JsonDataResponseInfo.BodyFileName + "]");
                        logger.Info("       Body File Length    = [" + Convert.ToString(this.JsonDataResponseInfo.BodyFileLength, CultureInfo.InvariantCulture) + "]");
                        logger.Info("       Body MD5            = [" + this.JsonDataResponseInfo.BodyMD5 + "]");
                        logger.Info("       Headers File Name   = [" + this.JsonDataResponseInfo.HeadersFileName + "]");
                    }

                    // Close proxy
                    if (serviceProxy != null)
                    {
                        // The proxy and the channel are released whether or not the call
                        // succeeded.
                        serviceProxy.Dispose();
                    }

                    if (channel != null)
                    {
                        ((IDisposable)channel).Dispose();
                    }
                }
            }

            // Return the final value based on the packet status
            if (errorCode == HPFiboError.Success)
            {
                returnValue = true;
            }
            else
            {
                // Every failure, even a bad argument, reaches the caller as a bare WebException;
                // the detailed cause is only in the log.
                throw new WebException();
            }

            return returnValue;
        }

        /// <summary>
        /// Sends the fibonacci packet to the server using the default method.
        /// </summary>
        /// <param name="data">The resources data</param>
        /// <param name="uri">The server uri</param>
        /// <returns>True if the data was sent succesfully - False if the send was ignored by the configuration</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)", Justification = "Not is necessary compound the log file name with global params because it's only test functionality")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Not is necessary compound the log file name with global params because it's only test functionality")]
        public bool Send(byte[] data, Uri uri)
        {
            bool returnValue = false;

            // Check the received params isn't null
            if (data != null && uri != null)
            {
                Stream stream = null;
                HttpWebResponse response = null;

                try
                {
                    // Start the sent
                    logger.Info("Starting packet sent");

                    // Check if the configuration is actived that will
                    // allows the packet send.
                    if (configurator.GetBooleanConfigValue("Active"))
                    {
                        // Create the request and configuration
                        HttpWebRequest request = CreateSenderRequest(data, uri);

                        // Write the Fibonacci packet
                        stream = request.GetRequestStream();
                        stream.Write(data, 0, data.Length);

                        // Receive response from the printer
                        response = (HttpWebResponse)request.GetResponse();
                        // Only 200 counts as success; a response that returns without error but
                        // with another status is turned into a WebException.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw new WebException();
                        }

                        returnValue = true;
                    }
                    else
                    {
                        // To test only
                        string fileName = string.Format("{0:yyyyMMdd_HHmmssffff}.xml", DateTime.Now);
                        stream = File.Create(fileName);
                        stream.Write(data, 0, data.Length);
                    }

                    // Ends the sent
                    logger.Info("Packet was sent");
                }
                finally
                {
                    // Closing the request stream is needed to finish the upload; response is null
                    // here when sending was disabled or failed.
                    if (stream != null)
                    {
                        stream.Close();
                    }

                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            else
            {
                // When both are null the exception names only data.
                string paramsName = data == null ? "data" : "uri";
                throw new ArgumentNullException(paramsName);
            }

            return returnValue;
        }

        #region protected methods

        /// <summary>
        /// Get the name service
        /// </summary>
        /// <returns>A Version object with de dll version</returns>
        protected static Version CurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Create the sender that will be used
        /// </summary>
        /// <param name="data">The resources data</param>
        /// <param name="uri">The server uri</param>
        /// <returns>A HttpWebRequest object</returns>
        protected HttpWebRequest CreateSenderRequest(byte[] data, Uri uri)
        {
            HttpWebRequest request = null;
            if (data != null && uri != null)
            {
                request = (HttpWebRequest)HttpWebRequest.Create(uri);
                request.ContentLength = data.Length;
                ConfigureDefaultRequest(request);
            }
            else
            {
                string paramsName = data == null ? "data" : "uri";
                throw new ArgumentNullException(paramsName);
            }

            return request;
        }

        /// <summary>
        /// Configure the sender that will be used 
        /// </summary>
        /// <param name="request">The HttpWebRequest to use</param>
        protected void ConfigureDefaultRequest(HttpWebRequest request)
        {
            if (request != null)
            {
                request.KeepAlive = configurator.GetBooleanConfigValue("KeepAlive");
                request.ProtocolVersion = configurator.GetVersionConfigValue("ProtocolVersion");
                request.Method = configurator.GetStringConfigValue("Method");
                request.Accept = configurator.GetStringConfigValue("Accept");
                request.UserAgent = "PU " + CurrentVersion().ToString();
                request.ContentType = configurator.GetStringConfigValue("ContentType");

                // And then the configurable headers
                Dictionary<string, string> headerConfiguration = configurator.GetConfigCollection("Headers", "header");
                foreach (KeyValuePair<string, string> entry in headerConfiguration)
                {
                    // Headers.Add throws ArgumentException for restricted headers that
                    // HttpWebRequest sets through properties, so this list may only hold names it
                    // accepts.
                    request.Headers.Add(entry.Key, entry.Value);
                }

                NFiboBusinessConfigurator businessConfig = new NFiboBusinessConfigurator();
                businessConfig.LoadConfiguration(this.applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);

                // Load the UUID config file
                this.configuratorUUID.LoadConfiguration(this.applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);

                // These lines run after the configured headers, so a configured header with the
                // same name gets a second value instead of being replaced.
                request.Headers.Add("business_size", businessConfig.GetStringConfigValue("business_size"));
                request.Headers.Add("business_type", businessConfig.GetStringConfigValue("business_type"));
                request.Headers.Add("business_region", businessConfig.GetStringConfigValue("business_region"));

                request.Headers.Add("PrinterUtilityUUID", this.configuratorUUID.GetStringConfigValue("PrinterUtilityUUID"));

                logger.Info("KeepAlive: " + request.KeepAlive);
                logger.Info("ProtocolVersion: " + request.ProtocolVersion);
                logger.Info("Method: " + request.Method);
                logger.Info("Accept: " + request.Accept);
                logger.Info("UserAgent: " + request.UserAgent);
                logger.Info("ContentType: " + request.ContentType);
                logger.Info("Header: " + request.Headers.ToString());
                logger.Info("URI Server: " + request.RequestUri.ToString());
            }
            else
            {
                throw new ArgumentNullException("request");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Converts a string into a stream object
        /// </summary>
        /// <param name="data">String data</param>
        /// <returns>Stream object converted from string data param</returns>
        private static MemoryStream ConvertStringToStream(string data)
        {
            // Declare and initialize returned object
            MemoryStream returnStreamObject = null;

            // For null or empty input the method returns null rather than an empty stream.
            if (!string.IsNullOrEmpty(data))
            {
                // Get string as char array and convert it to byte array
                byte[] arrayBytesData = Encoding.UTF8.GetBytes(data);

                // Create new Memory stream object with byte array data
                returnStreamObject = new MemoryStream(arrayBytesData);
            }

            return returnStreamObject;
        }
        #endregion
    }
}
