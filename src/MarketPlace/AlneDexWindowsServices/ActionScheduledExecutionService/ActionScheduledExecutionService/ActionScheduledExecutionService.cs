/*
 * Runs pending ActionSchedule entries as a pooled Windows service job against the tendering
 * support service. GetNextItems fetches a batch, using the repository's standard query when
 * QueryName is empty and that named query otherwise. ExecuteItem handles one entry at a time: it
 * increments the retry count, calls the document action or document option, and saves the outcome
 * through a CUD business transaction. Each error is written to the event log. When an error occurs
 * on the fifth try, the entry is marked Failed and a system notification is sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities.Taskscheduler;
using Fenlalio.CommonLibrary.WindowsServicesBase.Jobs;

using AlneDex.BLTemplate.Services.Contracts.TenderingSupport;
using AlneDex.Entities.Marketplace.TenderingSupport;
using AlneDex.Entities.Marketplace.TenderingSupport.BusinessTransactions;
using AlneDex.Services.Marketplace.Contracts.TenderingSupport;

using Fenlalio.CommonLibrary.Common;
using System.Data;
using Fenlalio.CommonLibrary.SOA;
using Fenlalio.CommonLibrary.Entities;
using AlneDex.Services.Community.Contracts.Administration;

namespace AlneDex.WindowsServices.ActionScheduledExecution {
    /// <summary>
    /// Actions that are not executed in real time should be handled
    /// asynchronously by this service API.
    /// </summary>
    public class ActionScheduledExecutionService : SelfMonitoringPooledAgentJob<ActionSchedule> {
        private bool inTransaction = false;
        /// <summary>
        /// Designer container; Dispose(bool) releases it when it is not null.
        /// </summary>
        private IContainer components;

        public ActionScheduledExecutionService() {
            InitializeComponent();
        }

        /// <summary>
        /// Selects which query GetNextItems uses; GetExecutionMode derives it from QueryName.
        /// </summary>
        private enum Mode {
            Normal = 0,
            SpecificQuery = 1,
        }

        /// <summary>
        /// Calls OnStart with null arguments, so the service can be started without the service
        /// control manager.
        /// </summary>
        public void onDebug() {
            OnStart(null);
        }

        #region SelfMonitoringPooledAgentJob Implementation

        #region Overridden Methods

        /// <summary>
        /// GetExecutionMode only returns the two listed modes, so the result always comes from one
        /// of the two queries.
        /// </summary>
        protected override IList<ActionSchedule> GetNextItems(int maximumNumberOfItems) {
            CustomList<ActionSchedule> result = null;
            Mode executionMode = GetExecutionMode();
            switch (executionMode) {
                case Mode.Normal:
                    result = GetActionScheduleToExecute(maximumNumberOfItems);
                    break;
                case Mode.SpecificQuery:
                    result = GetActionScheduleToExecuteBySpecificQuery(maximumNumberOfItems);
                    break;
                default:
                    break;
            }
            return result;
        }

        protected override void RecoverItems() {
        }

        /// <summary>
        /// Runs one schedule and persists its new retry count, state, dates and error text in a
        /// single CUD update. A null item is skipped: nothing is updated or logged.
        /// </summary>
        private void ProcessActionSchedule(ActionSchedule actionSch) {
            String businessTransactionName = "AlneDex.Communications.ActionScheduledService";
            // The transaction runs as the configured system user and company, with logging turned
            // off.
            BusinessTransaction btScheduleEvent = new BusinessTransaction(businessTransactionName, new ApplicationInfo() {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow
            }, new SessionInfo() {
                ResponsibleUser = CommonSettings.SystemUserCode,
                LoggedCompanyCode = CommonSettings.SystemCompanyCode
            }, new ProcessInfo(),
               false) {
                ShouldCreateLog = false
            };

            using (btScheduleEvent) {
                // The CUD transaction wraps the outer one and starts with an empty update list.
                // The item is added in the finally block, so its state is saved whether the call
                // returned or threw.
                CUDActionScheduleBusinessTransaction cudActionSchedule = new CUDActionScheduleBusinessTransaction(btScheduleEvent) { Input = new CUDActionScheduleBusinessTransactionInput { EntitiesToUpdate = new CustomList<ActionSchedule>() } };
                Boolean actionsExecuted = false;
                if (actionSch != null) {
                    // A null count counts as zero, so the first attempt stores 1.
                    if (actionSch.Retries == null) actionSch.Retries = 0;
                    actionSch.Retries++;
                    try {
                        // Every action type other than DocumentAction is sent as a document
                        // option.
                        if (actionSch.ActionType == ActionTypeEnum.DocumentAction) {
                            actionsExecuted = ExecuteDocumentAction(actionsExecuted, actionSch);
                        } else {
                            actionsExecuted = ExecuteDocumentOption(actionsExecuted, actionSch);
                        }
                        // A non-empty ErrorMessage left on the schedule after the call is handled
                        // like an exception. Otherwise the entry is stamped Executed with the
                        // current UTC time.
                        if (!String.IsNullOrEmpty(actionSch.ErrorMessage)) {
                            SaveErrorInfo(actionSch, actionSch.ErrorMessage);
                        } else {
                            actionSch.ExecutionState = ExecutionStateEnum.Executed;
                            actionSch.ExecutedDate = DateTime.UtcNow;
                        }

                    } catch (Exception ex) {
                        // The full message chain and stack trace become the stored error text.
                        SaveErrorInfo(actionSch, ex.GetAllMessagesAndStackTrace());
                    } finally {
                        cudActionSchedule.Input.EntitiesToUpdate.Add(actionSch);
                    }
                }

                // The list is non-empty only when a schedule was passed in.
                if (cudActionSchedule.Input.EntitiesToUpdate.Count > 0) {
                    cudActionSchedule.Execute();
                    cudActionSchedule.Dispose();
                }

                // The flag is true whenever the remote call returned without throwing, even if an
                // error message was then recorded.
                if (actionsExecuted) {
                    base.WriteEventEntry(Fenlalio.CommonLibrary.WindowsServicesBase.Reporting.ReportType.Information, String.Format("ActionSchedule Processed {0}", actionSch.ActionName));
                }
            }
        }

        protected override void ExecuteItem(ActionSchedule item) {
            ProcessActionSchedule(item);
        }

        /// <summary>
        /// Sends the option request for the schedule's document under the schedule's company and
        /// the system user. It returns true once the call returns, and any exception reaches the
        /// catch in ProcessActionSchedule.
        /// </summary>
        private static bool ExecuteDocumentOption(bool actionsExecuted, ActionSchedule actionSch) {
            using (TenderingSupportServiceClient tenderingSupportServiceClient = new TenderingSupportServiceClient()) {
                var message = new ExecuteDocumentOptionRequestMessage(new RequestMessageInfo() {
                    ApplicationName = CommonSettings.ApplicationName,
                    CompanyCode = actionSch.CompanyCode,
                    UserCode = CommonSettings.SystemUserCode
                }) {
                    Info = { CompanyCode = actionSch.CompanyCode },
                    OptionName = actionSch.ActionName,
                    DocumentType = actionSch.DocumentType,
                    DocumentUniqueIdentifier = actionSch.DocumentUniqueIdentifier
                };
                tenderingSupportServiceClient.ExecuteDocumentOption(message);
            }
            return true;
        }

        /// <summary>
        /// Like ExecuteDocumentOption, but it also forwards AdditionalInfo and copies the
        /// response's ErrorMessage onto the schedule, where ProcessActionSchedule checks it next.
        /// </summary>
        private static bool ExecuteDocumentAction(bool actionsExecuted, ActionSchedule actionSch) {
                using (TenderingSupportServiceClient tenderingSupportServiceClient = new TenderingSupportServiceClient()) {
                    var message = new ExecuteDocumentActionRequestMessage(new RequestMessageInfo() {
                        ApplicationName = CommonSettings.ApplicationName,
                        CompanyCode = actionSch.CompanyCode,
                        UserCode = CommonSettings.SystemUserCode
                    }) {
                        Info = { CompanyCode = actionSch.CompanyCode },
                        ActionName = actionSch.ActionName,
                        AdditionalInfo = actionSch.AdditionalInfo,
                        DocumentType = actionSch.DocumentType,
                        DocumentUniqueIdentifier = actionSch.DocumentUniqueIdentifier,
                    };
                    var response = tenderingSupportServiceClient.ExecuteDocumentAction(message);
                actionSch.ErrorMessage = response.ErrorMessage;
                }
            return true;
        }

        #region data query

        /// <summary>
        /// Passes the current UTC time, 1 and the batch size, the same values the specific query
        /// sends as CurrentDate, StartIdx and EndIdx.
        /// </summary>
        private CustomList<ActionSchedule> GetActionScheduleToExecute(int maximumNumberOfItems) {
            return ActionSchedule.Repository.GetActionScheduleToExecute(DateTime.UtcNow, 1, maximumNumberOfItems);
        }

        private static CUDActionScheduleRequestMessage GetCUDActionScheduleRequestMessage() {
            return new CUDActionScheduleRequestMessage(new RequestMessageInfo() {
                ApplicationName = CommonSettings.ApplicationName,
                CompanyCode = CommonSettings.SystemCompanyCode,
                UserCode = CommonSettings.SystemUserCode
            }) { EntitiesToUpdate = new CustomListDataContract<ActionScheduleUpdateDataContract> { Items = new CustomList<ActionScheduleUpdateDataContract>() } };
        }

        /// <summary>
        /// Runs the query named by QueryName. Its parameter names and types must match what that
        /// query declares. For example, a batch size of 20 sends StartIdx 1 and EndIdx 20.
        /// </summary>
        private CustomList<ActionSchedule> GetActionScheduleToExecuteBySpecificQuery(int maxValue) {
            var parameters = new RepositoryParameterCollection();
            parameters.AddInParameter(
                "StartIdx",
                DbType.Int64,
                1);
            parameters.AddInParameter(
                "EndIdx",
                DbType.Int64,
                maxValue);

            parameters.AddInParameter(
                "CurrentDate",
                DbType.DateTime2,
                DateTime.UtcNow);

            return ActionSchedule.Repository.GetCustomList<ActionSchedule>(parameters, QueryName, true);
        }

        /// <summary>
        /// A null or empty QueryName gives Normal mode.
        /// </summary>
        private Mode GetExecutionMode() {
            if (!String.IsNullOrEmpty(QueryName)) {
                return Mode.SpecificQuery;
            } else {
                return Mode.Normal;
            }
        }

        #endregion

        #region Error Handling Methods

        /// <summary>
        /// Records the error on the schedule and logs it. Only when Retries is exactly 5 is the
        /// state set to Failed and a notification sent. On the third try, for example, only the
        /// event log entry is written and the state stays as it was.
        /// </summary>
        private void SaveErrorInfo(ActionSchedule actionSch, String errorMessage) {
            actionSch.ErrorMessage = errorMessage;
            if (actionSch.Retries == 5 && actionSch.Retries != null) {
                actionSch.ExecutionState = ExecutionStateEnum.Failed;

                var messageInfo = new RequestMessageInfo() { ApplicationName = CommonSettings.ApplicationName, CompanyCode = CommonSettings.SystemCompanyCode, UserCode = CommonSettings.SystemUserCode };
                // The raw error text is placed unescaped into an HTML body.
                var sendEmail = new SendSystemNotificationRequestMessage(messageInfo) { MessageSubject = "[Alnedex - Warning] - An opening process could not be started!", MessageBody = "<b>Erro Message:</b><br><br>" + errorMessage + "<br><br>" };
                using (var commonClient = new AdministrationServiceClient()) {
                    commonClient.SendSystemNotification(sendEmail);
                }
            }
            // This runs for every error, including the final one that triggers the notification.
            base.WriteEventEntry(Fenlalio.CommonLibrary.WindowsServicesBase.Reporting.ReportType.Error, "Error in ActionScheduledExecutionService: " + errorMessage);
        }

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// Releases the designer components before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The name assigned here is the name the service runs under.
        /// </summary>
        private void InitializeComponent() {
            this.ServiceName = "ActionScheduledExecutionService";
        }
        #endregion
    }
}
