/*
 * WCF contract and client for the tendering support service. ExecuteDocumentAction returns a
 * response carrying an ErrorMessage, ExecuteDocumentOption returns nothing, and the client
 * forwards both calls over its configured channel. Each request names a document by type and
 * unique identifier and carries caller info.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Fenlalio.CommonLibrary.SOA;

namespace AlneDex.Services.Marketplace.Contracts.TenderingSupport {
    [ServiceContract]
    public interface ITenderingSupportService {
        [OperationContract]
        ExecuteDocumentActionResponseMessage ExecuteDocumentAction(ExecuteDocumentActionRequestMessage request);

        [OperationContract]
        void ExecuteDocumentOption(ExecuteDocumentOptionRequestMessage request);
    }

    public class TenderingSupportServiceClient : ClientBase<ITenderingSupportService> {
        public ExecuteDocumentActionResponseMessage ExecuteDocumentAction(ExecuteDocumentActionRequestMessage request) => Channel.ExecuteDocumentAction(request);

        public void ExecuteDocumentOption(ExecuteDocumentOptionRequestMessage request) => Channel.ExecuteDocumentOption(request);
    }

    [DataContract]
    public class ExecuteDocumentActionRequestMessage {
        /// <summary>
        /// The serializer does not call this constructor when deserializing, so Info arrives only
        /// through its data member.
        /// </summary>
        public ExecuteDocumentActionRequestMessage(RequestMessageInfo info) {
            Info = info;
        }

        [DataMember] public RequestMessageInfo Info { get; set; }
        [DataMember] public String ActionName { get; set; }
        [DataMember] public String AdditionalInfo { get; set; }
        [DataMember] public String DocumentType { get; set; }
        [DataMember] public String DocumentUniqueIdentifier { get; set; }
    }

    /// <summary>
    /// Without a DataContract attribute, this type is serialized by DataContractSerializer's
    /// default rules, which cover its public read-write properties.
    /// </summary>
    public class ExecuteDocumentActionResponseMessage {
        public String ErrorMessage { get; set; }
    }

    [DataContract]
    public class ExecuteDocumentOptionRequestMessage {
        public ExecuteDocumentOptionRequestMessage(RequestMessageInfo info) {
            Info = info;
        }

        [DataMember] public RequestMessageInfo Info { get; set; }
        [DataMember] public String OptionName { get; set; }
        [DataMember] public String DocumentType { get; set; }
        [DataMember] public String DocumentUniqueIdentifier { get; set; }
    }
}
