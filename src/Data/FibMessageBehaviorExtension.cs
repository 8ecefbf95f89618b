namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.ServiceModel.Configuration;

    /// <summary>
    /// Class used to add the behaviour to the web service consumer 
    /// </summary>
    public class FibMessageBehaviorExtension : BehaviorExtensionElement
    {
        /// <summary>
        /// Gets object type of a behavior extension element
        /// </summary>
        public override Type BehaviorType
        {
            get
            {
                // Must match the type CreateBehavior returns, since the configuration system
                // checks it.
                return typeof(FibMessageBehavior);
            }
        }

        /// <summary>
        /// Creates a Windows Communication Foundation (WCF) behavior object that the system uses to affect
        /// run-time behavior
        /// </summary>
        /// <returns>Windows Communication Foundation (WCF) behavior object</returns>
        protected override object CreateBehavior()
        {
            // A new behavior for each configured endpoint, so no inspector state is shared.
            return new FibMessageBehavior();
        }
    }
}
