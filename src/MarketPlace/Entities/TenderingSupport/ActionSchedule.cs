/*
 * Models a scheduled action or option on a document together with its execution outcome. A
 * repository loads schedules through the GetActionScheduleToExecute stored procedure, and all
 * entities share one static repository instance.
 */
using System;
using System.Data;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities;
using Fenlalio.CommonLibrary.Entities.Taskscheduler;

namespace AlneDex.Entities.Marketplace.TenderingSupport {
    public enum ActionTypeEnum {
        DocumentAction = 1,
        DocumentOption = 2,
    }

    public class ActionSchedule {
        public static ActionScheduleRepository Repository { get; } = new ActionScheduleRepository();

        /// <summary>
        /// Property names must equal the result column names for GetCustomList to fill them; NULL
        /// columns leave ExecutedDate and Retries null.
        /// </summary>
        public long Id { get; set; }
        public ActionTypeEnum ActionType { get; set; }
        public String ActionName { get; set; }
        public String AdditionalInfo { get; set; }
        public String DocumentType { get; set; }
        public String DocumentUniqueIdentifier { get; set; }
        public String CompanyCode { get; set; }
        public ExecutionStateEnum ExecutionState { get; set; }
        public DateTime? ExecutedDate { get; set; }
        public int? Retries { get; set; }
        public String ErrorMessage { get; set; }
    }

    public class ActionScheduleRepository : Repository {
        /// <summary>
        /// Sends the index window as Int64 and the date as DateTime2; which rows the window and
        /// date select is decided by the stored procedure.
        /// </summary>
        public CustomList<ActionSchedule> GetActionScheduleToExecute(DateTime currentDate, int startIdx, int endIdx) {
            var parameters = new RepositoryParameterCollection();
            parameters.AddInParameter("StartIdx", DbType.Int64, startIdx);
            parameters.AddInParameter("EndIdx", DbType.Int64, endIdx);
            parameters.AddInParameter("CurrentDate", DbType.DateTime2, currentDate);
            return GetCustomList<ActionSchedule>(parameters, "GetActionScheduleToExecute", true);
        }
    }
}
