/*
 * Payloads serialized by SendingService, one per stored entry, each pairing the entry with
 * application and device data. Serialize is called without options, so property names such as
 * Application, Log, UsageLog and Device become the JSON keys as written.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Logging.Sending
{
    internal class LogSendingModel
    {
        public ApplicationModel Application { get; }
        public LogModel Log { get; }
        public DeviceDataModel Device { get; }
        
        public LogSendingModel(Log log, string deviceId)
        {
            Log = new LogModel(log);
            Application = new ApplicationModel(log.ApplicationVersion, log.BuildVersion);
            Device = new DeviceDataModel(deviceId);
        }
    }
    
    
    internal class UsageLogSendingModel
    {
        public ApplicationModel Application { get; }
        public UsageLogModel UsageLog { get; }
        public DeviceDataModel Device { get; }
        
        public UsageLogSendingModel(ApplicationUsage usage, string deviceId)
        {
            UsageLog = new UsageLogModel(usage);
            Application = new ApplicationModel(usage.ApplicationVersion, usage.BuildVersion);
            Device = new DeviceDataModel(deviceId);
        }
    }
}
