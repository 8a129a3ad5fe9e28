/*
 * Extension methods that register periodic background jobs with Android's JobScheduler. The
 * log-sending job is scheduled every three hours. Its job id is bound to the service's Java class
 * through a builder, and the periodic settings are applied before the job is submitted.
 */
using System;
using Android.App.Job;
using Android.Content;
using Java.Lang;

namespace CalendarWidget.JobServices;
public static class JobsScheduler
{
    public static void ScheduleJobs(this Context context)
    {
        context.ScheduleJob<LogsSendingJob>((int)JobIds.UsageLogsSendingJob, TimeSpan.FromMinutes(3 * 60));
    }

    public static int? ScheduleJob<T>(this Context context,
        int jobId,
        TimeSpan interval,
        bool isPersisted = true)
        where T : JobService
    {
        // The interval is floored to whole milliseconds. The job runs only on a non-roaming
        // network, and when persisted it survives device reboots.
        var jobInfo = context.CreateJobBuilderUsingJobId<T>(jobId)
            !.SetPeriodic((long)System.Math.Floor(interval.TotalMilliseconds))
            ?.SetRequiredNetworkType(NetworkType.NotRoaming)
            ?.SetPersisted(isPersisted)
            ?.Build();

        var jobScheduler = (JobScheduler?)context.GetSystemService(Context.JobSchedulerService);

        // Yields null when building fails or no scheduler service is available, otherwise the
        // scheduler's result code.
        return jobInfo == null ? null : jobScheduler?.Schedule(jobInfo);
    }

    public static JobInfo.Builder CreateJobBuilderUsingJobId<T>(this Context context, int jobId)
        where T : JobService
    {
        var jobServiceClass = Class.FromType(typeof(T));
        var serviceComponent = new ComponentName(context, jobServiceClass);
        return new JobInfo.Builder(jobId, serviceComponent);
    }
}
