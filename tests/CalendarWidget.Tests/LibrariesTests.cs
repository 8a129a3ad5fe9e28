using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App.Job;
using Android.Content;
using CalendarWidget.ApplicationManager;
using CalendarWidget.JobServices;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Repository;
using CalendarWidget.Repository.Entities;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xunit;

namespace CalendarWidget.Tests
{
    public class LibrariesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the registration runs before each test's
        /// first Get call.
        /// </summary>
        public LibrariesTests() => DependencyInjections.DependencyInjection.RegisterDependencies();

        private static T Get<T>() => ApplicationConstants.ServiceProvider.GetRequiredService<T>();

        [Fact]
        public async Task J23_WarningsAndErrorsAreStoredInfoAndUnsavedAreNot()
        {
            // A fresh Guid ends every message, so only this run's entries are picked from the
            // shared log repository.
            var id = Guid.NewGuid().ToString();
            var logger = Get<ILogger<LibrariesTests>>();

            logger.LogInfo("info " + id);
            logger.LogWarning("warning " + id);
            logger.LogError("error " + id, new InvalidOperationException("boom"));
            // Passing false keeps this error out of the repository. Like the info line, it only
            // reaches the Android log, as the last two asserts check.
            logger.LogError("unsaved " + id, null, false);

            var stored = (await Get<ILogsRepository>().GetItemsAsync()).Where(l => l.Message.EndsWith(id)).ToList();
            // Sorted by text, "error" comes before "warning", so the expected order holds whatever
            // order the repository returns.
            Assert.Equal(new[] { "error " + id, "warning " + id }, stored.Select(l => l.Message).OrderBy(m => m));
            Assert.Contains("boom", stored.Single(l => l.Message.StartsWith("error")).Exception);
            // Both stored entries carry the logger's class name, so whichever entry comes first
            // must match.
            Assert.Equal(typeof(LibrariesTests).FullName, stored[0].Class);
            Assert.Contains(Android.Util.Log.Lines, l => l.StartsWith("I/") && l.EndsWith("info " + id));
            Assert.Contains(Android.Util.Log.Lines, l => l.StartsWith("E/") && l.Contains("unsaved " + id));
        }

        [Fact]
        public async Task J25_UsageLoggerStoresNothingWhileSwitchedOff()
        {
            var usage = Get<IUsageLogger<LibrariesTests>>();

            await usage.AddActivityUserAction();
            await usage.AddProductAction("Buy", "pro");
            await usage.AddWidgetAction("Added", "1");

            // Matched by class name, since other tests may leave entries in the usage repository.
            Assert.DoesNotContain(await Get<IApplicationUsageRepository>().GetItemsAsync(), u => u.Class == typeof(LibrariesTests).FullName);
        }

        [Fact]
        public void J26_CorrelationIdIsKeptAndSettingsComeFromTheEmbeddedFile()
        {
            var id = ApplicationConstants.ApplicationCorrelationId;

            Assert.Equal(id, ApplicationConstants.ApplicationCorrelationId);
            Assert.Equal(id.ToString(), Preferences.Get(typeof(ApplicationConstants).FullName + ".ApplicationCorrelationId", ""));
            Assert.Equal("/api/logs", ApplicationConstants.ApplicationSettings.Logging.ApplicationLogsPath);
            Assert.Equal("/api/usage", ApplicationConstants.ApplicationSettings.Logging.UsageLogsPath);
            Assert.Equal(VersionTracking.CurrentVersion, ApplicationConstants.ApplicationVersion);
            Assert.Equal(VersionTracking.CurrentBuild, ApplicationConstants.BuildVersion);
        }

        /// <summary>A local receiver standing where the log-collection server is.</summary>
        private sealed class Receiver : IDisposable
        {
            private readonly HttpListener _listener = new();
            public readonly List<(string Path, string ApiKey, JsonElement Body)> Posts = new();
            /// <summary>
            /// Maps the post count to the reply's status code; the count includes the current post,
            /// so the first request gets 1. Every reply is 200 unless a test replaces it.
            /// </summary>
            public Func<int, int> Status = _ => 200;

            public Receiver()
            {
                // Next's upper bound is exclusive, so ports run from 20000 to 59999. A port
                // already in use makes Start throw.
                var port = new Random().Next(20000, 60000);
                BaseUrl = $"http://localhost:{port}";
                _listener.Prefixes.Add(BaseUrl + "/");
                _listener.Start();
                _ = Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        // Once Dispose stops the listener, the pending GetContextAsync throws and
                        // the loop ends here.
                        try { context = await _listener.GetContextAsync(); } catch { return; }
                        var body = await new System.IO.StreamReader(context.Request.InputStream).ReadToEndAsync();
                        lock (Posts) Posts.Add((context.Request.Url!.AbsolutePath, context.Request.Headers["api-key"], JsonDocument.Parse(body).RootElement));
                        context.Response.StatusCode = Status(Posts.Count);
                        context.Response.Close();
                    }
                });
            }

            public string BaseUrl { get; }

            public void Dispose() => _listener.Stop();
        }

        private static async Task<(Log Log, ApplicationUsage Usage)> Seed()
        {
            var log = new Log("Seeded", 4, "seeded " + Guid.NewGuid());
            var usage = new ApplicationUsage { Class = "Seeded", ActionType = ApplicationUsageActionType.WidgetAction, Action = "Added" };
            await Get<ILogsRepository>().SaveItemAsync(log);
            await Get<IApplicationUsageRepository>().SaveItemAsync(usage);
            return (log, usage);
        }

        /// <summary>Schedules the app's jobs and runs the log-sending job as the system does.</summary>
        private static async Task<bool> RunLogsSendingJob(string baseUrl)
        {
            var settings = ApplicationConstants.ApplicationSettings.Logging;
            // All tests share this settings object, so its BaseUrl is put back in finally, even
            // when the job or an assert fails.
            var original = settings.BaseUrl;
            settings.BaseUrl = baseUrl;
            try
            {
                var context = Android.App.Application.Context;
                context.ScheduleJobs();
                var scheduler = (JobScheduler)context.GetSystemService(Context.JobSchedulerService)!;
                // The usage-log job must be periodic, every three hours, which is 10,800,000 ms.
                Assert.Equal(TimeSpan.FromHours(3).TotalMilliseconds, scheduler.AllPendingJobs.Single(j => j.Id == (int)JobIds.UsageLogsSendingJob).IntervalMillis);
                return await scheduler.RunJobAsync((int)JobIds.UsageLogsSendingJob, TimeSpan.FromSeconds(30));
            }
            finally
            {
                settings.BaseUrl = original;
            }
        }

        [Fact]
        public async Task J24_LogsSendingJobPostsEveryEntryAndDeletesIt()
        {
            var (log, usage) = await Seed();
            using var receiver = new Receiver();

            Assert.True(await RunLogsSendingJob(receiver.BaseUrl));

            Assert.All(receiver.Posts, p => Assert.Equal("<API_KEY>", p.ApiKey));
            var logPost = receiver.Posts.Single(p => p.Path == "/api/logs" && p.Body.GetProperty("Log").GetProperty("Id").GetGuid() == log.Id);
            Assert.Equal(log.Message, logPost.Body.GetProperty("Log").GetProperty("Message").GetString());
            Assert.Equal(ApplicationConstants.PackageName, logPost.Body.GetProperty("Application").GetProperty("ApplicationName").GetString());
            var usagePost = receiver.Posts.Single(p => p.Path == "/api/usage" && p.Body.GetProperty("UsageLog").GetProperty("Id").GetGuid() == usage.Id);
            Assert.Equal("WidgetAction", usagePost.Body.GetProperty("UsageLog").GetProperty("ActionType").GetString());
            // The repositories must be empty, not just free of the seeded entries: the job has to
            // send and delete everything stored, including leftovers from other tests.
            Assert.Empty(await Get<ILogsRepository>().GetItemsAsync());
            Assert.Empty(await Get<IApplicationUsageRepository>().GetItemsAsync());
        }

        [Fact]
        public async Task J24_ARefusedPostStopsTheRunAndKeepsTheEntries()
        {
            await Seed();
            await Seed();
            // Every post is refused. Two entries of each kind are seeded, yet only one post per
            // path arrives: the first refusal ends that kind's sending, and usage entries are
            // still tried after the logs fail.
            using var receiver = new Receiver { Status = _ => 500 };

            Assert.True(await RunLogsSendingJob(receiver.BaseUrl));

            Assert.Equal(new[] { "/api/logs", "/api/usage" }, receiver.Posts.Select(p => p.Path));
            Assert.Equal(2, (await Get<ILogsRepository>().GetItemsAsync()).Count);
            Assert.Equal(2, (await Get<IApplicationUsageRepository>().GetItemsAsync()).Count);
            // A run against the dummy URL counts every entry as accepted, which clears the kept
            // entries for later tests.
            await RunLogsSendingJob("dummy:");
        }

        [Fact]
        public async Task J24_OfflineSendsNothingAndDummyUrlCountsAsAccepted()
        {
            await Seed();
            using var receiver = new Receiver();
            // Connectivity reads this switch, so the app sees no Internet and must post nothing.
            Android.StandIn.Host.NetworkOn = false;
            try
            {
                Assert.True(await RunLogsSendingJob(receiver.BaseUrl));
            }
            finally
            {
                Android.StandIn.Host.NetworkOn = true;
            }
            Assert.Empty(receiver.Posts);
            Assert.NotEmpty(await Get<ILogsRepository>().GetItemsAsync());

            // The dummy URL needs no receiver: the job treats its entries as accepted and deletes
            // both kinds.
            Assert.True(await RunLogsSendingJob("dummy:"));

            Assert.Empty(await Get<ILogsRepository>().GetItemsAsync());
            Assert.Empty(await Get<IApplicationUsageRepository>().GetItemsAsync());
        }
    }
}
