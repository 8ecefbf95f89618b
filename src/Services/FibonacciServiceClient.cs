/*
 * Wraps a channel factory for the IFiboService contract, built from a configuration path, name and
 * address, and hands out channels from it. Dispose closes the factory once, or aborts it if
 * closing throws; the finalizer leaves the factory alone.
 */
using System;
using System.ServiceModel;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Services
{
    public class FibonacciServiceClient : IDisposable 
    {
        CustomChannelFactory<IFiboService> factory;
        public FibonacciServiceClient(string configurationPath, string name, string address) 
        {
            factory = new CustomChannelFactory<IFiboService>(configurationPath, name, address);
        }

        /// <summary>
        /// Passes an empty address on to the three-argument constructor.
        /// </summary>
        public FibonacciServiceClient(string configurationPath, string name) : this(configurationPath, name, String.Empty)
        {}

        /// <summary>
        /// Passes false because during finalization the managed factory may already have been
        /// finalized.
        /// </summary>
        ~FibonacciServiceClient() 
        {
            Dispose(false);
        }

        /// <summary>
        /// Once Dispose has run, the field is null and this call throws NullReferenceException.
        /// </summary>
        public IFiboService CreateChannel() 
        {
            return factory.CreateChannel();
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && factory != null)
            {
                // After a timeout or a communication error the factory or its channel is faulted:
                // closing it throws, so it is aborted instead.
                try
                {
                    factory.Close();
                }
                catch (CommunicationException)
                {
                    factory.Abort();
                }
                catch (TimeoutException)
                {
                    factory.Abort();
                }

                // Clearing the field makes a second Dispose call do nothing.
                factory = null;
            }
        }
    }
}
