/*
 * Declares asynchronous usage records for activity, product, widget and configuration actions,
 * tagged by T. AddActivityUserAction takes the calling member's name as its action when no action
 * is passed.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CalendarWidget.Logging.Abstractions
{
    /// <summary>
    /// Records usage events tagged with the full name of T.
    /// </summary>
    public interface IUsageLogger<T>
    {
        Task AddActivityUserAction([CallerMemberName] string action = "");

        Task AddProductAction(string action, string product, string value = null);

        Task AddWidgetAction(string action, string value);

        Task AddWidgetUserAction(string action);

        Task AddWidgetSystemAction(string action);

        Task AddConfigurationAction(string action, string property, string value);
    }
}
