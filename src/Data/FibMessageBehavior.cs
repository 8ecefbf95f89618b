namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Class used to add the behaviour to the web service consumer 
    /// </summary>
    public class FibMessageBehavior : IEndpointBehavior 
    {
        /// <summary>
        /// Add the information necessary to support the binding. This operation can be used to pass custom property to the binding
        /// </summary>
        /// <param name="endpoint">The endpoint to modify</param>
        /// <param name="bindingParameters">The objects that binding elements require to support the behavior</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Inspect an endpoint in the client to ensure that is supports customized behaviors
        /// </summary>
        /// <param name="endpoint">The endpoint that is to be customized</param>
        /// <param name="clientRuntime">The client runtime to be customized</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Null is tolerated rather than thrown on, and then no inspector is added.
            if (clientRuntime != null)
            {
                // Each client endpoint gets its own inspector instance.
                clientRuntime.MessageInspectors.Add(new FibMessageInspector());
            }
        }

        /// <summary>
        /// Inspect an endpoint in the dispatcher to ensure that is supports customized behaviors
        /// </summary>
        /// <param name="endpoint">The endpoint that is to be customized</param>
        /// <param name="endpointDispatcher">The endpoint dispatcher to be modified or extended</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        /// <summary>
        /// Implement to confirm that the endpoint meets some intended criteria
        /// </summary>
        /// <param name="endpoint">The endpoint to validate</param>
        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
