/*
 * Integer identifiers that the job scheduler uses to tell jobs apart.
 */
namespace CalendarWidget.JobServices;

public enum JobIds
{
    UsageLogsSendingJob = 1
}
