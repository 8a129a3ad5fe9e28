/*
 * Records widget, configuration, product and activity actions as ApplicationUsage records tagged
 * with T's full name and the running app's versions, for SendingService to upload. Each Add method
 * fixes an action type and forwards to AddUsageLog, mapping its own arguments onto Value and
 * Property.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Repository;
using CalendarWidget.Repository.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.Logging
{
    public class UsageLogger<T> : IUsageLogger<T>
    {
        private readonly IApplicationUsageRepository _usageLoggingRepository;
        /// <summary>
        /// AddUsageLog stores nothing while this is false, which is its initial value.
        /// </summary>
        private bool _logUsage = false;
        public UsageLogger()
        {
            _usageLoggingRepository = ApplicationConstants.ServiceProvider.GetRequiredService<IApplicationUsageRepository>();
        }
        
        
        /// <summary>
        /// Called without an argument, the calling member's name is passed as action, e.g.
        /// "OnCreate" when called from OnCreate.
        /// </summary>
        public async Task AddActivityUserAction([CallerMemberName] string action = "")
        {
            await AddUsageLog(ApplicationUsageActionType.ActivityUserAction, action);
        }

        /// <summary>
        /// The product is stored as Property and the optional value as Value.
        /// </summary>
        public async Task AddProductAction(string action, string product, string value = null)
        {
            await AddUsageLog(ApplicationUsageActionType.Products, action, value, product);
        }

        public async Task AddWidgetAction(string action, string value)
        {
            await AddUsageLog(ApplicationUsageActionType.WidgetAction, action, value);
        }

        public async Task AddWidgetUserAction(string action)
        {
            await AddUsageLog(ApplicationUsageActionType.WidgetUserAction, action);
        }

        public async Task AddWidgetSystemAction(string action)
        {
            await AddUsageLog(ApplicationUsageActionType.WidgetSystemAction, action);
        }

        public async Task AddConfigurationAction(string action, string property, string value)
        {
            await AddUsageLog(ApplicationUsageActionType.Configuration, action, value, property);
        }

        /// <summary>
        /// The name is stored as Value, not Property.
        /// </summary>
        public async Task AddUsageOfObsoleteObject(string action, string name)
        {
            await AddUsageLog(ApplicationUsageActionType.ObsoleteObject, action, name);
        }

        public async Task AddUsageLog(ApplicationUsageActionType actionType, string action, string value = null, string property = null)
        {
            if (!_logUsage)
                return;

            // Class uses the type argument, so UsageLogger<SendingService> records
            // "CalendarWidget.Logging.Sending.SendingService"; the versions saved here are later
            // sent by ApplicationModel unless they are empty.
            var logItem = new ApplicationUsage()
            {
                Class = typeof(T).FullName,
                ActionType = actionType,
                Action = action,
                Property = property,
                Value = value,
                ApplicationVersion = ApplicationConstants.ApplicationVersion,
                BuildVersion = ApplicationConstants.BuildVersion,
            };
            
            
            await _usageLoggingRepository.SaveItemAsync(logItem);
        }
    }
}
