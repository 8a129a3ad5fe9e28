/*
 * Per-widget settings for the agenda component. Each property reads and writes WidgetDataManager
 * under this widget id, with a key of the runtime type's full name plus the property name. Reads
 * return a default when nothing is stored. Setters log a change before storing. The date and time
 * patterns can hold the sentinel "System Pattern", which GetDatePattern and GetTimePattern replace
 * with the current culture's pattern.
 */
using System.Collections.Generic;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Configurations;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Widget;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    public class AgendaComponentConfiguration : BaseConfiguration<AgendaComponentConfiguration>, IAgendaComponentStyle
    {
        public AgendaComponentConfiguration(int appWidgetId) : base(appWidgetId)
        {
        }

        /// <summary>
        /// A new list is built on each access and always holds only calendar read access.
        /// </summary>
        public IReadOnlyCollection<Permission> RequiredPermissions => new List<Permission>
        {
            Permission.CalendarRead
        };

        public string DatePattern
        {
            // Default "MMM dd". The value is either a custom format string or the "System Pattern"
            // sentinel.
            get => WidgetDataManager.GetStringValue(_appWidgetId, GetKey(nameof(DatePattern)), "MMM dd");
            set
            {
                LogIfPropertyChanged(DatePattern, value, nameof(DatePattern));
                WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(DatePattern)), value);
            }
        }

        public string GetDatePattern()
        {
            var datePattern = DatePattern;
            // Callers should format with this, not with DatePattern, because the sentinel is not a
            // valid format.
            return datePattern == "System Pattern" ? System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthDayPattern : datePattern;
        }

        public string TimePattern
        {
            // Unlike the date pattern, the default is the sentinel, so it follows the culture's
            // short time pattern.
            get => WidgetDataManager.GetStringValue(_appWidgetId, GetKey(nameof(TimePattern)), "System Pattern");
            set
            {
                LogIfPropertyChanged(TimePattern, value, nameof(TimePattern));
                WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(TimePattern)), value);
            }
        }

        public string GetTimePattern()
        {
            var timePattern = TimePattern;
            return timePattern == "System Pattern" ? System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern : timePattern;
        }

        public int DaysToShowInAgenda
        {
            // Default 90. AgendaComponent adds one extra day to this when it builds the
            // current-month window.
            get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(DaysToShowInAgenda)), 90);
            set
            {
                LogIfPropertyChanged(DaysToShowInAgenda, value, nameof(DaysToShowInAgenda));
                WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(DaysToShowInAgenda)), value);
            }
        }

        public bool InheritTextColorFromCalendar
        {
            // Reads false whenever pro features are off, whatever value is stored. The setter
            // still stores the value, so it comes back if pro features are enabled again.
            get => PurchasedProducts.ProFeaturesEnabled && WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(InheritTextColorFromCalendar)), false);
            set
            {
                LogIfPropertyChanged(InheritTextColorFromCalendar, value, nameof(InheritTextColorFromCalendar));
                WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(InheritTextColorFromCalendar)), value);
            }
        }

        private string GetKey(string key)
        {
            // GetType() returns the runtime type, so a subclass would read and write different
            // keys.
            return $"{GetType().FullName}.{key}";
        }
    }
}
