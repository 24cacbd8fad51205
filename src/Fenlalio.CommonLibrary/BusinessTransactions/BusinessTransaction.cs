/*
 * Declares a disposable transaction type, built either from a name, application, session and
 * process info and an in-transaction flag, or from a parent transaction, along with holders for
 * client application, session user and company details.
 */
using System;

namespace Fenlalio.CommonLibrary.BusinessTransactions {
    public class BusinessTransaction : IDisposable {
        public BusinessTransaction(String name, ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo, Boolean inTransaction) {
        }

        protected BusinessTransaction(BusinessTransaction parent) {
        }

        public Boolean ShouldCreateLog { get; set; }

        public void Dispose() {
        }
    }

    public class ApplicationInfo {
        public String ClientApplicationName { get; set; }
        public DateTime ClientApplicationDateTime { get; set; }
    }

    public class SessionInfo {
        public String ResponsibleUser { get; set; }
        public String LoggedCompanyCode { get; set; }
    }

    public class ProcessInfo {
    }
}
