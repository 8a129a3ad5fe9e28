// Stand-in host: facts of the device the app is installed on (package version, network, install time,
// launcher pinning) and the job runner.
namespace Android.StandIn
{
    public static partial class Host
    {
        public static string VersionName { get; } = "1.0";

        public static string VersionCode { get; } = "1";

        /// <summary>Whether the device has internet access (device command "network on|off").</summary>
        public static bool NetworkOn { get; set; } = true;

        /// <summary>When the app was first installed (Unix ms), kept in the data folder; the first read installs it now.</summary>
        public static long FirstInstallTime
        {
            get
            {
                if (!System.IO.File.Exists(InstallTimeFile)) FirstInstallTime = System.DateTimeOffset.Now.ToUnixTimeMilliseconds();
                return long.Parse(System.IO.File.ReadAllText(InstallTimeFile), System.Globalization.CultureInfo.InvariantCulture);
            }
            set => System.IO.File.WriteAllText(InstallTimeFile, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static string InstallTimeFile => System.IO.Path.Combine(DataDirectory, "first_install_time");

        /// <summary>Whether the launcher supports pinning widgets from the app.</summary>
        public static bool PinSupported { get; set; } = true;

        public static System.Collections.Generic.IList<App.Job.JobInfo> Jobs => JobScheduler.AllPendingJobs;

        /// <summary>Runs a scheduled job as the system does and waits (pumping the main thread) until it finishes.</summary>
        public static bool RunJob(int jobId)
        {
            var limit = System.TimeSpan.FromSeconds(30);
            System.Threading.Tasks.Task<bool>? run = null;
            Post(() => run = JobScheduler.RunJobAsync(jobId, limit));
            Pump(() => run?.IsCompleted == true, System.TimeSpan.Zero, limit + System.TimeSpan.FromSeconds(1));
            RunUntilIdle();
            return run?.IsCompleted == true && run.Result;
        }
    }
}
