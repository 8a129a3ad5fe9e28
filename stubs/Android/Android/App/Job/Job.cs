// Stand-in for Android.App.Job (Mono.Android): JobScheduler keeps the scheduled jobs; the host runs
// one on request the way the system does (create the service, OnCreate, OnStartJob, wait for JobFinished).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace Android.App.Job
{
    public enum NetworkType
    {
        NotRoaming = 3,
    }

    public sealed partial class JobParameters : Java.Lang.Object
    {
        internal TaskCompletionSource<bool> Finished { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public abstract partial class JobService : Service
    {
        public abstract bool OnStartJob(JobParameters? @params);

        public abstract bool OnStopJob(JobParameters? @params);

        public void JobFinished(JobParameters? @params, bool wantsReschedule) => @params?.Finished.TrySetResult(wantsReschedule);
    }

    public partial class JobInfo : Java.Lang.Object
    {
        private JobInfo(Builder builder)
        {
            Id = builder.JobId;
            Service = builder.Component;
            IntervalMillis = builder.Interval;
        }

        public int Id { get; }
        public ComponentName Service { get; }
        public long IntervalMillis { get; }

        public partial class Builder : Java.Lang.Object
        {
            internal int JobId;
            internal ComponentName Component;
            internal long Interval;

            public Builder(int jobId, ComponentName jobService)
            {
                JobId = jobId;
                Component = jobService;
            }

            public Builder? SetPeriodic(long intervalMillis) { Interval = intervalMillis; return this; }
            // Accepted, not enforced: a job runs only when asked (RunJobAsync).
            public Builder? SetRequiredNetworkType(NetworkType networkType) => this;
            public Builder? SetPersisted(bool isPersisted) => this;
            public JobInfo? Build() => new(this);
        }
    }

    public partial class JobScheduler : Java.Lang.Object
    {
        public const int ResultSuccess = 1;

        private readonly Dictionary<int, JobInfo> _jobs = new();

        public IList<JobInfo> AllPendingJobs { get { lock (_jobs) return _jobs.Values.OrderBy(j => j.Id).ToList(); } }

        /// <summary>Scheduling again with the same id replaces the job.</summary>
        public int Schedule(JobInfo job)
        {
            lock (_jobs) _jobs[job.Id] = job;
            return ResultSuccess;
        }

        public void Cancel(int jobId) { lock (_jobs) _jobs.Remove(jobId); }

        /// <summary>
        /// Runs a scheduled job as the system does and waits for JobFinished (up to the timeout).
        /// Returns false when no job has that id or the job did not finish in time.
        /// </summary>
        public async Task<bool> RunJobAsync(int jobId, TimeSpan timeout)
        {
            JobInfo? job;
            lock (_jobs) _jobs.TryGetValue(jobId, out job);
            if (job == null) return false;
            var type = StandIn.Host.FindComponentType(job.Service.ClassName)
                       ?? throw new InvalidOperationException($"No service class {job.Service.ClassName}");
            var service = (JobService)Activator.CreateInstance(type)!;
            service.OnCreate();
            var parameters = new JobParameters();
            if (!service.OnStartJob(parameters)) return true;
            return await Task.WhenAny(parameters.Finished.Task, Task.Delay(timeout)) == parameters.Finished.Task;
        }
    }
}
