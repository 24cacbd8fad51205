/*
 * Severity of an event log entry: information or error.
 */
namespace Fenlalio.CommonLibrary.WindowsServicesBase.Reporting {
    public enum ReportType {
        Information,
        Error,
    }
}
