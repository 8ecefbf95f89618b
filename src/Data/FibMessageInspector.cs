namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Class used to create a message interceptor 
    /// </summary>
    public class FibMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Enables inspecting or modifying a message that the client receive
        /// </summary>
        /// <param name="reply">The message that has to be transformed before it is returned to the original calling thread</param>
        /// <param name="correlationState">Correlation state data</param>
        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Enables inspecting or modifying a message before a request is sent to a service
        /// </summary>
        /// <param name="request">The message that to be sent to the service</param>
        /// <param name="channel">WCF channel</param>
        /// <returns>The object which is correlation state data</returns>
        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
        {
            // A null correlation state is what AfterReceiveReply receives; both hooks leave
            // messages unchanged.
            return null;
        }
    }
}
