/*
 * Job service that, when started by the scheduler, sends application logs and then usage logs
 * keyed by the device's Android ID. The work runs on a background task, which then reports
 * completion without asking for a reschedule.
 */
using System.Threading.Tasks;
using Android.App.Job;
using Android.Content;
using Android.Provider;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Sending;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;

namespace CalendarWidget.JobServices;

[Android.App.Service(Exported = true,
    Name = "com.belmevo.calendarwidgetapp.LogsSendingJob",
    Permission = "android.permission.BIND_JOB_SERVICE")]
public class LogsSendingJob : BaseJobService<LogsSendingJob>
{
    private readonly ISendingService _sendingService;

    public LogsSendingJob()
    {
        // Relies on the base constructor having already filled the service provider.
        _sendingService = ApplicationConstants.ServiceProvider!.GetRequiredService<ISendingService>();
    }

    public override void OnCreate()
    {
        base.OnCreate();
        VersionTracking.Track();
    }

    public override bool OnStartJob(JobParameters? jobParams)
    {
        Logger.LogInfo("com.belmevo.calendarwidgetapp Starting SendingService");

        // Work runs off the main thread. Returning true tells the scheduler the job continues
        // until JobFinished is called.
        _ = Task.Run(async () =>
        {
            var deviceId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            await _sendingService.SendApplicationLogs(deviceId!);
            await _sendingService.SendUsageLogs(deviceId!);
            JobFinished(jobParams, false);
        });

        return true;
    }

    public override bool OnStopJob(JobParameters? jobParams)
    {
        return false;
    }
}
