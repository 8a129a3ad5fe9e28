/*
 * Categories of usage events; values start at 1, so the default value 0 matches no category.
 */
namespace CalendarWidget.Repository.Entities;

public enum ApplicationUsageActionType
{
    ActivityUserAction = 1,
    WidgetUserAction = 2,
    WidgetSystemAction = 3,
    WidgetAction = 4,
    Products = 5,
    Configuration = 6,
    ObsoleteObject = 7
}
