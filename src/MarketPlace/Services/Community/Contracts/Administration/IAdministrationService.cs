/*
 * WCF contract and client for sending a system notification with a subject and body; the client
 * forwards each call over its channel to the endpoint that ClientBase reads from configuration.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Fenlalio.CommonLibrary.SOA;

namespace AlneDex.Services.Community.Contracts.Administration {
    [ServiceContract]
    public interface IAdministrationService {
        [OperationContract]
        void SendSystemNotification(SendSystemNotificationRequestMessage request);
    }

    public class AdministrationServiceClient : ClientBase<IAdministrationService> {
        public void SendSystemNotification(SendSystemNotificationRequestMessage request) => Channel.SendSystemNotification(request);
    }

    [DataContract]
    public class SendSystemNotificationRequestMessage {
        /// <summary>
        /// DataContractSerializer does not run this constructor when deserializing, so the receiver
        /// gets Info only from the serialized member.
        /// </summary>
        public SendSystemNotificationRequestMessage(RequestMessageInfo info) {
            Info = info;
        }

        [DataMember] public RequestMessageInfo Info { get; set; }
        [DataMember] public String MessageSubject { get; set; }
        [DataMember] public String MessageBody { get; set; }
    }
}
