/*
 * Uploads stored application logs and usage records one at a time as JSON POSTs, deleting each
 * from its repository once the server accepts it. Both send methods check connectivity, take a
 * static semaphore, read every stored item, wrap it with application and device data and post it
 * through PostAsync. The first failed post ends the run and leaves that item and the rest stored
 * for the next call. Dependencies come from ApplicationConstants.ServiceProvider, which must be
 * built before construction.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Repository;
using CalendarWidget.Repository.Entities;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;

namespace CalendarWidget.Logging.Sending
{
    public class SendingService : ISendingService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<SendingService> _logger;
        private readonly ILogsRepository _logsRepository;
        private readonly IApplicationUsageRepository _usageLoggingRepository;
        
        /// <summary>
        /// One slot shared by both send methods and all instances, so only one run of either kind
        /// executes at a time and a second caller waits.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        
        private const string AuthenticationHeader = "api-key";
        private const string ApiKey = "<API_KEY>";


        public SendingService()
        {
            _httpClientFactory = ApplicationConstants.ServiceProvider.GetRequiredService<IHttpClientFactory>();
            _logger = ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<SendingService>>();
            _logsRepository = ApplicationConstants.ServiceProvider.GetRequiredService<ILogsRepository>();
            _usageLoggingRepository = ApplicationConstants.ServiceProvider.GetRequiredService<IApplicationUsageRepository>();
        }

        public async Task SendApplicationLogs(string deviceId)
        {
            // Without internet access the method returns before taking the semaphore, so nothing
            // is read or deleted.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                _logger.LogInfo($"{ApplicationConstants.PackageName} SendingService No internet connection. State is {Connectivity.NetworkAccess}");
                return;
            }

            await Semaphore.WaitAsync();
            try
            {
                var allLogs = await _logsRepository.GetItemsAsync();
                var remainingLogs = allLogs.Count;
            
                _logger.LogInfo($"{ApplicationConstants.PackageName} SendingService Total Logs {remainingLogs}");
                foreach (var log in allLogs)
                {
                    var url = ApplicationConstants.ApplicationSettings.Logging.ApplicationLogsUrl;
                    var logModel = new LogSendingModel(log, deviceId);
                    var content = JsonSerializer.Serialize(logModel);

                    // Deleting only after a successful post means an interrupted run resends an
                    // item rather than dropping it.
                    if (await PostAsync(url, content))
                    {
                        remainingLogs--;
                        await _logsRepository.DeleteItemAsync(log.Id);
                    }
                    else
                    {
                        _logger.LogInfo($"Error has occurred while sending the log, remaining logs {remainingLogs}");
                        // Returning inside try still runs finally, releasing the semaphore. With
                        // 10 items and the third failing, two are deleted, eight stay stored and
                        // remainingLogs reads 8.
                        return;
                    }
                }   
            }
            finally
            {
                Semaphore.Release();
            }
            
        }
        
        public async Task SendUsageLogs(string deviceId)
        {
            // Same flow as SendApplicationLogs, but for usage records and the usage URL.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                _logger.LogInfo($"{ApplicationConstants.PackageName} SendingService No internet connection. State is {Connectivity.NetworkAccess}");
                return;
            }

            await Semaphore.WaitAsync();
            try
            {
                var allLogs = await _usageLoggingRepository.GetItemsAsync();
                var remainingLogs = allLogs.Count;
            
                _logger.LogInfo($"{ApplicationConstants.PackageName} SendingService Total Actions {remainingLogs}");
                foreach (var action in allLogs)
                {
                    var url = ApplicationConstants.ApplicationSettings.Logging.UsageLogsUrl;
                    var logModel = new UsageLogSendingModel(action, deviceId);
                    var content = JsonSerializer.Serialize(logModel);

                    if (await PostAsync(url, content))
                    {
                        remainingLogs--;
                        await _usageLoggingRepository.DeleteItemAsync(action.Id);
                    }
                    else
                    {
                        _logger.LogInfo($"Error has occurred while sending the log, remaining logs {remainingLogs}");
                        return;
                    }
                }    
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Returns true when the POST succeeds and false on any exception; a non-success status is
        /// turned into an exception so both failures end in the same catch.
        /// </summary>
        private async Task<bool> PostAsync(string url, string stringContent)
        {
            try
            {
                _logger.LogInfo($"{ApplicationConstants.PackageName} SendingService Sending Usage log to " + url);
                // URLs starting with "dummy:" in any case count as delivered without a request, so
                // the caller deletes the item.
                if (url.StartsWith("dummy:", StringComparison.OrdinalIgnoreCase))
                    return true;

                var handler = new HttpClientHandler();
                
                using (var httpClient = new HttpClient(handler))
                {
                    httpClient.DefaultRequestHeaders.Add(AuthenticationHeader, ApiKey);
                    var content = new StringContent(stringContent, Encoding.UTF8, "application/json");

                    var response = await httpClient.PostAsync(url, content);
                    if (!response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        // The response body goes into the message so the logged error shows what
                        // the server returned.
                        throw new Exception($"Response code: {response.StatusCode}. {result}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Passing false keeps the failure out of ILogsRepository, so a send error adds no
                // entry to the store being drained.
                _logger.LogError(ex.Message, ex, false);
                return false;
            }

            return true;
        }
    }
}
