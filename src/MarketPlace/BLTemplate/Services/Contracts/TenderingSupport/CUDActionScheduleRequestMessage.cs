/*
 * A request message that carries a list of action schedule updates and is built from caller
 * request info.
 */
using Fenlalio.CommonLibrary.SOA;

namespace AlneDex.BLTemplate.Services.Contracts.TenderingSupport {
    public class CUDActionScheduleRequestMessage {
        public CUDActionScheduleRequestMessage(RequestMessageInfo info) {
        }

        public CustomListDataContract<ActionScheduleUpdateDataContract> EntitiesToUpdate { get; set; }
    }

    public class ActionScheduleUpdateDataContract {
    }
}
