/*
 * Base for a Windows service that repeatedly fetches a batch of items and runs the batch in
 * parallel. OnStart calls RecoverItems before it starts the poller thread. OnStop sets the
 * stopping event and joins that thread. Subclasses supply fetching, recovery and per-item
 * execution.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.WindowsServicesBase.Reporting;

namespace Fenlalio.CommonLibrary.WindowsServicesBase.Jobs {
    public abstract class SelfMonitoringPooledAgentJob<T> : ServiceBase {
        private readonly ManualResetEvent stopping = new ManualResetEvent(false);
        private Thread poller;

        public String QueryName { get; set; } = ConfigurationManager.AppSettings["QueryName"];

        protected abstract IList<T> GetNextItems(int maximumNumberOfItems);

        protected abstract void RecoverItems();

        protected abstract void ExecuteItem(T item);

        protected override void OnStart(String[] args) {
            RecoverItems();
            poller = new Thread(Poll);
            poller.Start();
        }

        protected override void OnStop() {
            stopping.Set();
            poller.Join();
        }

        private void Poll() {
            do {
                try {
                    // PoolSize caps the batch and is reread on each cycle; an exception from
                    // fetching or from any item is written to the event log, and polling goes on.
                    Parallel.ForEach(GetNextItems(int.Parse(ConfigurationManager.AppSettings["PoolSize"])), ExecuteItem);
                } catch (Exception ex) {
                    WriteEventEntry(ReportType.Error, ex.GetAllMessagesAndStackTrace());
                }
            } while (!stopping.WaitOne(int.Parse(ConfigurationManager.AppSettings["PollingInterval"])));
        }

        protected void WriteEventEntry(ReportType reportType, String message) {
            EventLog.WriteEntry(message, reportType == ReportType.Error ? EventLogEntryType.Error : EventLogEntryType.Information);
        }
    }
}
