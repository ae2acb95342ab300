using System;
using BXPPSMobilePDCServices;

using BLServicesBaseInterfaces;

namespace PeltaLio
{
    /// <summary>
    /// Factory to create instances of the services of the application
    /// </summary>
    public class BLServicesFactory
    {
        /// <summary>
        /// Gets the proper IPDCService implementation according to serverConfig
        /// </summary>
        /// <param name="serverConfig"></param>
        /// <returns></returns>
        public static IPDCServices GetCurrentService(BLServerConfiguration serverConfig, bool demo)
        {
            // In demo mode no service is created, so callers receive null and must handle that
            // instead of calling the server.
            if (demo)
                return null;
            else
                return GetOnlineService(serverConfig);
        }

        /// <summary>
        /// Gets the online implementation of the service
        /// </summary>
        /// <param name="serverConfig"></param>
        /// <returns></returns>
        public static IPDCServices GetOnlineService(BLServerConfiguration serverConfig)
        {
            // ServerURL must be a valid absolute URI, otherwise the Uri constructor throws before
            // any service is requested.
            return AppLogic.Me.UIConnector.GetOnlineServerServices(new Uri(serverConfig.ServerURL), serverConfig.AccessToken, 
                serverConfig.ServiceContext, serverConfig.ContextUser, serverConfig.ContextPassword, serverConfig.LanguageISO);
        }

        /// <summary>
        /// Gets a request context instance according to serverConfig
        /// </summary>
        /// <param name="serverConfig"></param>
        /// <returns></returns>
        public static BLRequestContext GetRequestContext(BLServerConfiguration serverConfig)
        {
            // The configuration is not used yet; every call returns a new, empty context.
            return new BLRequestContext();
        }

        public static void Reset()
        {
        }
    }
}
