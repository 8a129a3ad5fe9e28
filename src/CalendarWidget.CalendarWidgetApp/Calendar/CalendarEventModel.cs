/*
 * Holds one calendar event instance as plain data: its instance, event and calendar ids, text,
 * start and end both as DateTimeOffset and as long values with their time zones, and display
 * color, status, all-day and visibility flags.
 */
#nullable enable

using System;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// Contains details about a calendar in a framework independent manner.
/// </summary>
public class CalendarEventModel
{
    public long InstanceId { get; set; }

    public long EventId { get; set; }

    public long CalendarId { get; set; }

    public string? Title { get; set; }

    public string? Description { get; set; }

    public DateTimeOffset EventStartDate { get; set; }

    public long EventStartDateLong { get; set; }

    public DateTimeOffset EventEndDate { get; set; }

    public long EventEndDateLong { get; set; }

    public bool IsAllDay { get; set; }

    public string? EventStartTimeZone { get; set; }

    public string? EventEndTimeZone { get; set; }

    public int DisplayColor { get; set; }

    public int Status { get; set; }

    public bool IsVisible { get; set; }
}
