/*
 * Writes the execution outcome of each given action schedule back to the ActionSchedule table,
 * issuing one parameterized UPDATE keyed by Id per entity, each on its own connection.
 */
using System.Data;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport.BusinessTransactions {
    public class CUDActionScheduleBusinessTransaction : BusinessTransaction {
        public CUDActionScheduleBusinessTransaction(BusinessTransaction parent) : base(parent) {
        }

        public CUDActionScheduleBusinessTransactionInput Input { get; set; }

        public void Execute() {
            // Input.EntitiesToUpdate must be set before Execute, and an empty list updates
            // nothing; rows are written one by one with no shared transaction, so a failure
            // partway leaves earlier rows already updated.
            foreach (ActionSchedule actionSchedule in Input.EntitiesToUpdate) {
                var parameters = new RepositoryParameterCollection();
                parameters.AddInParameter("Id", DbType.Int64, actionSchedule.Id);
                // State, date, retries and error text are all overwritten, so each entity must
                // carry every value the row should keep.
                parameters.AddInParameter("ExecutionState", DbType.Int32, actionSchedule.ExecutionState);
                parameters.AddInParameter("ExecutedDate", DbType.DateTime2, actionSchedule.ExecutedDate);
                parameters.AddInParameter("Retries", DbType.Int32, actionSchedule.Retries);
                parameters.AddInParameter("ErrorMessage", DbType.String, actionSchedule.ErrorMessage);
                ActionSchedule.Repository.ExecuteNonQuery(parameters, "UPDATE ActionSchedule SET ExecutionState = @ExecutionState, "
                    + "ExecutedDate = @ExecutedDate, Retries = @Retries, ErrorMessage = @ErrorMessage WHERE Id = @Id", false);
            }
        }
    }

    public class CUDActionScheduleBusinessTransactionInput {
        public CustomList<ActionSchedule> EntitiesToUpdate { get; set; }
    }
}
