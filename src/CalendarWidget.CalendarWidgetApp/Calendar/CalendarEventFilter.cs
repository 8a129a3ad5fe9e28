/*
 * Carries a widget id, optional calendar ids and a start-to-end date range for selecting events.
 */
using System;
using System.Collections.Generic;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

public class CalendarEventFilter
{
    public int AppWidgetId { get; set; }
    public IReadOnlyCollection<long>? SelectedCalendars { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset EndDate { get; set; }
}
