/*
 * Numbered states of a scheduled item: pending, executed or failed.
 */
namespace Fenlalio.CommonLibrary.Entities.Taskscheduler {
    public enum ExecutionStateEnum {
        Pending = 1,
        Executed = 2,
        Failed = 3,
    }
}
