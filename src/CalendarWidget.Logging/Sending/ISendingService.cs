/*
 * Uploads stored application or usage logs tagged with a device id.
 */
using System.Threading.Tasks;

namespace CalendarWidget.Logging.Sending
{
    public interface ISendingService
    {
        Task SendApplicationLogs(string deviceId);
        Task SendUsageLogs(string deviceId);
    }
}
