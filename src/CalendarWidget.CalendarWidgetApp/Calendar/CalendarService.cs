/*
 * Reads calendars and event instances from Android's calendar content provider. It returns empty
 * results or null when calendar read permission is missing or the provider cannot be reached.
 * Event queries filter instances by an overlapping time window, visibility and optional calendar
 * ids, then drop events whose own attendee status is None or Declined. All-day events are kept by
 * the provider at UTC midnight, so both the SQL date clauses and the conversion back to
 * DateTimeOffset shift them by the local offset. GetNextStartOrEndEventDate finds the earliest
 * upcoming start or end among instances in a short window around now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Provider;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.Logging.Abstractions;
using ContentUris = Android.Content.ContentUris;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

internal static class CalendarService
{
    /// <summary>
    /// An event is left out when the user's own attendee status is one of these.
    /// </summary>
    private static readonly IReadOnlyCollection<int> AttendeeNegativeStatuses = new List<int>
    {
        (int) CalendarAttendeesStatus.None,
        (int) CalendarAttendeesStatus.Declined
    };

    /// <summary>
    /// Blocks on the permission check; each public query starts with it and returns an empty or
    /// null result when it fails.
    /// </summary>
    private static bool HasCalendarAccess() => PermissionsService.IsPermissionGranted(Permission.CalendarRead);

    public static IReadOnlyCollection<CalendarItemModel> ReadCalendars(this Context context)
    {
        var list = new List<CalendarItemModel>();

        if (!HasCalendarAccess())
        {
            return list;
        }

        var uri = CalendarContract.Calendars.ContentUri;

        var resolver = context.ContentResolver;
        if (uri == null || resolver == null)
        {
            return list;
        }

        var projection = new[] { CalendarContract.Calendars.InterfaceConsts.Id, CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName, CalendarContract.Calendars.InterfaceConsts.AccountName, CalendarContract.Calendars.InterfaceConsts.CalendarColor };
        using var cursor = resolver.Query(uri, projection, null, null, null);

        if (cursor == null || cursor.Count == 0)
        {
            // An empty or missing cursor also tells the user, through a toast, that no calendars
            // were found.
            global::Android.Widget.Toast.MakeText(context, Resource.String.no_calendars, global::Android.Widget.ToastLength.Long)?.Show();
            return list;
        }
        // Columns are read by their position in the projection: 0 id, 1 display name, 2 account
        // name.
        while (cursor.MoveToNext())
        {
            list.Add(new CalendarItemModel
            {
                Id = cursor.GetLong(0),
                CalendarDisplayName = cursor.GetString(1),
                AccountName = cursor.GetString(2)
            });
        }
        return list;
    }

    public static IReadOnlyCollection<CalendarEventModel> GetCalendarEvents<T>(Context context, ILogger<T> logger, CalendarEventFilter filter)
    {
        var list = new List<CalendarEventModel>();
        if (!HasCalendarAccess())
        {
            return list;
        }
        var uriBuilder = CalendarContract.Instances.ContentUri?.BuildUpon();

        var resolver = context.ContentResolver;
        if (uriBuilder == null || resolver == null)
        {
            return list;
        }

        var projection = new[]
        {
            CalendarContract.Instances.InterfaceConsts.Id,
            CalendarContract.Instances.EventId,
            CalendarContract.Instances.Begin,
            CalendarContract.Instances.InterfaceConsts.End,
            CalendarContract.Instances.InterfaceConsts.CalendarId,
            CalendarContract.Instances.InterfaceConsts.Title,
            CalendarContract.Instances.InterfaceConsts.Description,
            CalendarContract.Instances.InterfaceConsts.AllDay,
            CalendarContract.Instances.InterfaceConsts.EventTimezone,
            CalendarContract.Instances.InterfaceConsts.EventEndTimezone,
            CalendarContract.Instances.InterfaceConsts.DisplayColor,
            CalendarContract.Instances.InterfaceConsts.EventStatus,
            CalendarContract.Instances.InterfaceConsts.Visible
        };

        logger.LogInfo("Getting Calendar events");
        var startDate = filter.StartDate;
        var endDate = filter.EndDate;

        // Keeps instances that overlap the filter range, meaning they end after its start and
        // begin before its end, so an event already running at the start is included.
        var selection = $"{GetDateWhereClause(CalendarContract.Instances.InterfaceConsts.End, " > ", startDate)} AND {GetDateWhereClause(CalendarContract.Instances.Begin, "<", endDate)}";
        selection += $" AND {CalendarContract.Instances.InterfaceConsts.Visible} = 1";

        if (filter.SelectedCalendars?.Count > 0)
        {
            // The selected ids become an IN list; for example, ids 3 and 7 give "calendar_id in
            // (3,7)".
            selection += " AND (" + $"{CalendarContract.Instances.InterfaceConsts.CalendarId}" + " in (" + string.Join(",", filter.SelectedCalendars) + "))";
        }

        logger.LogInfo("Calendar instance Selection: " + selection);

        // The Instances URI takes begin and end milliseconds as path segments. The window is
        // widened by a day on each side so that all-day instances, stored at UTC midnight, still
        // reach the selection, which does the exact filtering.
        ContentUris.AppendId(uriBuilder, startDate.AddDays(-1).ToUnixTimeMilliseconds());
        ContentUris.AppendId(uriBuilder, endDate.AddDays(1).ToUnixTimeMilliseconds());
        var builtUri = uriBuilder.Build();

        try
        {
            // Rows come back sorted by start and then by end. A failing query is logged as a
            // warning, and whatever was collected before the failure is returned.
            using var cursor = resolver.Query(builtUri, projection, selection, null, $"{CalendarContract.Instances.Begin} ASC, {CalendarContract.Instances.InterfaceConsts.End} ASC");
            if (cursor == null || cursor.Count == 0)
            {
                return list;
            }

            logger.LogInfo($"Found {cursor.Count} Calendar events");

            while (cursor.MoveToNext())
            {
                // Column indexes follow the projection array order, where 7 is AllDay; the same
                // flag decides how both dates are converted.
                var isAllDay = cursor.GetInt(7) == 1;
                var calendarItem = new CalendarEventModel
                {
                    InstanceId = cursor.GetLong(0),
                    EventId = cursor.GetLong(1),
                    EventStartDateLong = cursor.GetLong(2),
                    EventStartDate = GetEventDateTimeFromMillis(cursor.GetLong(2), isAllDay),
                    EventEndDateLong = cursor.GetLong(3),
                    EventEndDate = GetEventDateTimeFromMillis(cursor.GetLong(3), isAllDay),
                    CalendarId = cursor.GetLong(4),
                    Title = cursor.GetString(5),
                    Description = cursor.GetString(6),
                    IsAllDay = isAllDay,
                    EventStartTimeZone = cursor.GetString(8),
                    EventEndTimeZone = cursor.GetString(9),
                    DisplayColor = cursor.GetInt(10),
                    Status = cursor.GetInt(11),
                    IsVisible = cursor.GetInt(12) == 1
                };

                // Runs one attendees query per instance, so an event repeated in the window is
                // checked once for each occurrence.
                if (IsEventAccepted(context, calendarItem.EventId))
                {
                    list.Add(calendarItem);
                }
            }
        }
        catch (System.Exception ex)
        {
            logger.LogWarning($"Error retrieving calendar events: {ex.Message}.", ex, true);
        }

        return list;
    }

    /// <summary>
    /// Returns true, keeping the event, when the attendees table cannot be queried or has no rows
    /// for it, as for an event without attendees. Only the first attendee row is read.
    /// </summary>
    private static bool IsEventAccepted(Context context, long eventId)
    {
        var projection = new[] { CalendarContract.Attendees.InterfaceConsts.SelfAttendeeStatus };

        var uriBuilder = CalendarContract.Attendees.ContentUri?.BuildUpon();

        var resolver = context.ContentResolver;
        if (uriBuilder == null || resolver == null)
        {
            return true;
        }

        var selection = $"{CalendarContract.Attendees.InterfaceConsts.EventId} = ?";
        var selectionArgs = new[] { eventId.ToString() };

        using var cursor = resolver.Query(CalendarContract.Attendees.ContentUri, projection, selection, selectionArgs, null);

        if (cursor == null || cursor.Count == 0)
        {
            return true;
        }

        cursor.MoveToFirst();

        var selfAttendeeStatus = cursor.GetInt(0);

        return !AttendeeNegativeStatuses.Contains(selfAttendeeStatus);
    }

    private static DateTimeOffset GetEventDateTimeFromMillis(long millis, bool isAllDayEvent)
    {
        // All-day times are UTC midnight and are shifted so they become local midnight. At +02:00,
        // midnight UTC minus two hours is 22:00 UTC the day before, which is 00:00 local. At
        // -05:00, five hours are added instead.
        var date = DateTimeOffset.FromUnixTimeMilliseconds(millis);
        if (isAllDayEvent)
        {
            var localDate = date.ToLocalTime();
            date -= localDate.Offset;
        }

        return date;
    }

    public static DateTimeOffset? GetNextStartOrEndEventDate<T>(Context context, ILogger<T> logger, IReadOnlyCollection<long>? selectedCalendars)
    {
        if (!HasCalendarAccess())
        {
            return null;
        }

        var uriBuilder = CalendarContract.Instances.ContentUri?.BuildUpon();

        var resolver = context.ContentResolver;
        if (uriBuilder == null || resolver == null)
        {
            return null;
        }

        var projection = new[] { CalendarContract.Instances.InterfaceConsts.EventId, CalendarContract.Instances.Begin, CalendarContract.Instances.InterfaceConsts.End, CalendarContract.Instances.InterfaceConsts.AllDay };

        var now = DateTimeOffset.Now;

        var beginSelection = GetDateWhereClause(CalendarContract.Instances.Begin, ">", now) ?? "";
        var endSelection = GetDateWhereClause(CalendarContract.Instances.InterfaceConsts.End, ">", now) ?? "";

        if (selectedCalendars != null && selectedCalendars.Count > 0)
        {
            beginSelection += " AND (" + $"{CalendarContract.Instances.InterfaceConsts.CalendarId}" + " in (" + string.Join(",", selectedCalendars) + "))";
            endSelection += " AND (" + $"{CalendarContract.Instances.InterfaceConsts.CalendarId}" + " in (" + string.Join(",", selectedCalendars) + "))";
        }

        // Only instances from one day before now to two days after are considered; if none start
        // or end after now, the result is null.
        ContentUris.AppendId(uriBuilder, now.AddDays(-1).ToUnixTimeMilliseconds());
        ContentUris.AppendId(uriBuilder, now.AddDays(2).ToUnixTimeMilliseconds());
        var builtUri = uriBuilder.Build();

        // LIMIT 1 is appended to the sort order so that each query yields only its earliest
        // matching row.
        using var beginCursor = resolver.Query(builtUri, projection, beginSelection, null, $"{CalendarContract.Instances.Begin} ASC LIMIT 1");
        using var endCursor = resolver.Query(builtUri, projection, endSelection, null, $"{CalendarContract.Instances.InterfaceConsts.End} ASC LIMIT 1");

        DateTimeOffset? nextDateTime = null;

        if (beginCursor != null && beginCursor.Count > 0)
        {
            beginCursor.MoveToFirst();
            var isAllDay = beginCursor.GetInt(3) == 1;
            nextDateTime = GetEventDateTimeFromMillis(beginCursor.GetLong(1), isAllDay);
        }

        if (endCursor != null && endCursor.Count > 0)
        {
            endCursor.MoveToFirst();
            var isAllDay = endCursor.GetInt(3) == 1;
            var date = GetEventDateTimeFromMillis(endCursor.GetLong(2), isAllDay);
            // Keeps whichever comes first; for example, a next start at 15:00 and a running event
            // ending at 14:30 give 14:30.
            nextDateTime = !nextDateTime.HasValue ? date : date < nextDateTime.Value ? date : nextDateTime;
        }

        return nextDateTime;
    }

    /// <summary>
    /// Timed events are compared against true UTC milliseconds, and all-day events against the
    /// local wall-clock time read as if it were UTC, matching how the provider stores them.
    /// </summary>
    private static string GetDateWhereClause(string dateField, string dateComparator, DateTimeOffset date)
    {
        var dateLong = date.ToUnixTimeMilliseconds();
        // For 10:00 at +02:00, dateLong is 08:00 UTC while localDateLong is 10:00 UTC.
        var localDateLong = (date + date.Offset).ToUnixTimeMilliseconds();
        return $"(({dateField} {dateComparator} {dateLong} AND {CalendarContract.Instances.InterfaceConsts.AllDay}=0) OR ({dateField} {dateComparator} {localDateLong} AND {CalendarContract.Instances.InterfaceConsts.AllDay}=1))";
    }

    /// <summary>
    /// Java numbers Sunday 1 through Saturday 7, while .NET DayOfWeek starts with Sunday at 0, so
    /// Monday's 2 becomes 1.
    /// </summary>
    public static DayOfWeek SystemFirstDayOfWeek => (DayOfWeek)(Java.Util.Calendar.Instance.FirstDayOfWeek - 1);
}
