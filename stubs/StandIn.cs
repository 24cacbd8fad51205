// Stand-in for the TenderingSupport and Administration services (other AlneDex programs); prints one line per call.
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using AlneDex.Services.Community.Contracts.Administration;
using AlneDex.Services.Marketplace.Contracts.TenderingSupport;

namespace AlneDex.StandIn {
    public class StandInService : ITenderingSupportService, IAdministrationService {
        public ExecuteDocumentActionResponseMessage ExecuteDocumentAction(ExecuteDocumentActionRequestMessage request) {
            Console.WriteLine("Action {0} on {1}", request.ActionName, request.DocumentUniqueIdentifier);
            return new ExecuteDocumentActionResponseMessage { ErrorMessage = String.IsNullOrEmpty(request.DocumentUniqueIdentifier) ? "No document" : null };
        }

        public void ExecuteDocumentOption(ExecuteDocumentOptionRequestMessage request) {
            Console.WriteLine("Option {0} on {1}", request.OptionName, request.DocumentUniqueIdentifier);
        }

        public void SendSystemNotification(SendSystemNotificationRequestMessage request) {
            Console.WriteLine("Notification {0} {1}", request.MessageSubject, request.MessageBody);
        }

        public static void Open() {
            var host = new ServiceHost(typeof(StandInService));
            foreach (ChannelEndpointElement endpoint in ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints) {
                host.AddServiceEndpoint(endpoint.Contract, new BasicHttpBinding(), endpoint.Address);
            }
            host.Open();
        }

        private static void Main() {
            Open();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
