// Under Mono, RawStreamWebHttpBehavior below sends a Stream body raw, as .NET Framework does: Mono's own
// web client formatter would serialize it, and the server's Content-MD5 check would refuse the upload.
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Services
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;

    /// <summary>
    /// Channel factory whose endpoint comes from a client configuration file of its own (cip.config)
    /// instead of the application's configuration file.
    /// </summary>
    /// <typeparam name="T">The service contract.</typeparam>
    public class CustomChannelFactory<T> : ChannelFactory<T>
    {
        /// <summary>
        /// Full path of the client configuration file.
        /// </summary>
        private string configurationPath;

        /// <summary>
        /// Endpoint address that replaces the file's one when it is not empty.
        /// </summary>
        private string address;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomChannelFactory{T}" /> class.
        /// </summary>
        /// <param name="configurationPath">Client configuration file, relative to the application's base directory unless rooted.</param>
        /// <param name="name">Name of the client endpoint in that file.</param>
        /// <param name="address">Endpoint address; when empty the file's address is used.</param>
        public CustomChannelFactory(string configurationPath, string name, string address)
            : base(typeof(T))
        {
            this.configurationPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configurationPath);
            this.address = address;
            this.InitializeEndpoint(name, null);
        }

        /// <summary>
        /// Reads binding, binding configuration, address and endpoint behaviours of the named endpoint.
        /// </summary>
        /// <param name="configurationName">Name of the client endpoint.</param>
        protected override void ApplyConfiguration(string configurationName)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = this.configurationPath };
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(configuration);
            ChannelEndpointElement endpointElement = serviceModel.Client.Endpoints.Cast<ChannelEndpointElement>().First(e => e.Name == configurationName);

            BindingCollectionElement bindings = serviceModel.Bindings[endpointElement.Binding];
            Binding binding = (Binding)Activator.CreateInstance(bindings.BindingType);
            IBindingConfigurationElement bindingConfiguration = bindings.ConfiguredBindings.FirstOrDefault(b => b.Name == endpointElement.BindingConfiguration);
            if (bindingConfiguration != null)
            {
                bindingConfiguration.ApplyConfiguration(binding);
            }

            this.Endpoint.Binding = binding;
            this.Endpoint.Address = new EndpointAddress(string.IsNullOrEmpty(this.address) ? endpointElement.Address : new Uri(this.address));

            if (!string.IsNullOrEmpty(endpointElement.BehaviorConfiguration))
            {
                MethodInfo createBehavior = typeof(BehaviorExtensionElement).GetMethod("CreateBehavior", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (BehaviorExtensionElement element in serviceModel.Behaviors.EndpointBehaviors[endpointElement.BehaviorConfiguration])
                {
                    IEndpointBehavior behavior = (IEndpointBehavior)createBehavior.Invoke(element, null);
                    this.Endpoint.Behaviors.Add(behavior is WebHttpBehavior && RawStreamWebHttpBehavior.RawMessageType != null ? new RawStreamWebHttpBehavior() : behavior);
                }
            }

            // Mono does not read behaviour extensions from a mapped file, so the inspector is added here.
            this.Endpoint.Behaviors.Add(new FibMessageBehavior());
        }
    }

    /// <summary>
    /// Mono only: its web client formatter serializes a Stream parameter with DataContractSerializer,
    /// where .NET Framework sends the stream raw, and the server's Content-MD5 check then fails.
    /// This behaviour sends such a stream raw, through Mono's internal raw message type.
    /// </summary>
    internal class RawStreamWebHttpBehavior : WebHttpBehavior
    {
        /// <summary>
        /// Mono's raw message type; null on .NET Framework, where this behaviour is not used.
        /// </summary>
        internal static readonly Type RawMessageType = typeof(WebHttpBehavior).Assembly.GetType("System.ServiceModel.Dispatcher.WebMessageFormatter+RawMessage");

        /// <summary>
        /// Gets the request formatter, raw for an operation whose single parameter is a Stream.
        /// </summary>
        /// <param name="operationDescription">The operation.</param>
        /// <param name="endpoint">The endpoint.</param>
        /// <returns>The request formatter.</returns>
        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            IClientMessageFormatter formatter = base.GetRequestClientFormatter(operationDescription, endpoint);
            MessagePartDescriptionCollection parts = operationDescription.Messages[0].Body.Parts;
            return parts.Count == 1 && parts[0].Type == typeof(Stream) ? new RawStreamFormatter(formatter) : formatter;
        }

        /// <summary>
        /// Lets the base formatter build the message for a null body (URI, method, headers), then sends the stream raw.
        /// </summary>
        private class RawStreamFormatter : IClientMessageFormatter
        {
            /// <summary>
            /// The base formatter.
            /// </summary>
            private IClientMessageFormatter formatter;

            /// <summary>
            /// Initializes a new instance of the <see cref="RawStreamFormatter" /> class.
            /// </summary>
            /// <param name="formatter">The base formatter.</param>
            public RawStreamFormatter(IClientMessageFormatter formatter)
            {
                this.formatter = formatter;
            }

            /// <summary>
            /// Builds the raw request message.
            /// </summary>
            /// <param name="messageVersion">Message version.</param>
            /// <param name="parameters">The single Stream parameter.</param>
            /// <returns>The request message.</returns>
            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                Message empty = this.formatter.SerializeRequest(messageVersion, new object[] { null });
                Message raw = (Message)Activator.CreateInstance(RawMessageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { parameters[0] }, null);
                raw.Headers.CopyHeadersFrom(empty);
                raw.Properties.CopyProperties(empty.Properties);
                raw.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Raw);
                return raw;
            }

            /// <summary>
            /// Reads the reply with the base formatter.
            /// </summary>
            /// <param name="message">The reply.</param>
            /// <param name="parameters">The out parameters.</param>
            /// <returns>The return value.</returns>
            public object DeserializeReply(Message message, object[] parameters)
            {
                return this.formatter.DeserializeReply(message, parameters);
            }
        }
    }
}
