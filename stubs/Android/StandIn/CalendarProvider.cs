// Stand-in host: the device's calendar provider (content://com.android.calendar). Calendars, events
// and attendees live in the SQLite file calendar.db in the data folder, under the real column names;
// queries run the app's projection, selection and sort order as given. One instance per event
// (recurrence is not expanded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Provider;
using SQLite;

namespace Android.StandIn
{
    public static partial class Host
    {
        public static CalendarProvider Calendar { get; } = new();
    }

    public sealed class CalendarProvider
    {
        private const string Schema = """
            CREATE TABLE IF NOT EXISTS Calendars (_id INTEGER PRIMARY KEY AUTOINCREMENT, calendar_displayName TEXT, account_name TEXT, calendar_color INTEGER, visible INTEGER NOT NULL DEFAULT 1);
            CREATE TABLE IF NOT EXISTS Events (_id INTEGER PRIMARY KEY AUTOINCREMENT, calendar_id INTEGER NOT NULL, title TEXT, description TEXT, dtstart INTEGER, dtend INTEGER, allDay INTEGER NOT NULL DEFAULT 0, eventTimezone TEXT, eventEndTimezone TEXT, eventColor INTEGER, eventStatus INTEGER NOT NULL DEFAULT 1, selfAttendeeStatus INTEGER NOT NULL DEFAULT 0);
            CREATE TABLE IF NOT EXISTS Attendees (_id INTEGER PRIMARY KEY AUTOINCREMENT, event_id INTEGER NOT NULL, attendeeStatus INTEGER);
            CREATE VIEW IF NOT EXISTS view_events AS SELECT Events.*, COALESCE(eventColor, calendar_color) AS displayColor, calendar_displayName, account_name, calendar_color, visible FROM Events JOIN Calendars ON Events.calendar_id = Calendars._id;
            CREATE VIEW IF NOT EXISTS view_instances AS SELECT _id, _id AS event_id, dtstart AS begin, dtend AS end, calendar_id, title, description, dtstart, dtend, allDay, eventTimezone, eventEndTimezone, displayColor, eventStatus, selfAttendeeStatus, calendar_displayName, account_name, calendar_color, visible FROM view_events;
            CREATE VIEW IF NOT EXISTS view_attendees AS SELECT Attendees.*, selfAttendeeStatus FROM Attendees JOIN Events ON Attendees.event_id = Events._id;
            """;

        private readonly object _lock = new();
        private SQLiteConnection? _db;
        private string? _path;

        /// <summary>Adds a device calendar; returns its id.</summary>
        public long AddCalendar(string name, string account, int color)
        {
            var id = Insert("INSERT INTO Calendars (calendar_displayName, account_name, calendar_color) VALUES (?, ?, ?)", name, account, color);
            NotifyChange();
            return id;
        }

        /// <summary>
        /// Adds an event; returns its id. All-day events are stored as Android does: from the UTC
        /// midnight of begin's date to the UTC midnight of end's date (exclusive). A self-attendee
        /// status adds the device owner as an attendee with that status.
        /// </summary>
        public long AddEvent(long calendarId, string title, DateTimeOffset begin, DateTimeOffset end, bool allDay = false,
            CalendarAttendeesStatus? selfAttendeeStatus = null)
        {
            if (allDay)
            {
                begin = new DateTimeOffset(begin.Date, TimeSpan.Zero);
                end = new DateTimeOffset(end.Date, TimeSpan.Zero);
            }
            var zone = allDay ? "UTC" : TimeZoneInfo.Local.Id;
            var id = Insert("INSERT INTO Events (calendar_id, title, dtstart, dtend, allDay, eventTimezone, eventEndTimezone, selfAttendeeStatus) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                calendarId, title, begin.ToUnixTimeMilliseconds(), end.ToUnixTimeMilliseconds(), allDay ? 1 : 0, zone, zone, (int)(selfAttendeeStatus ?? CalendarAttendeesStatus.None));
            if (selfAttendeeStatus != null) Insert("INSERT INTO Attendees (event_id, attendeeStatus) VALUES (?, ?)", id, (int)selfAttendeeStatus);
            NotifyChange();
            return id;
        }

        internal ICursor? Query(Net.Uri uri, string[]? projection, string? selection, string[]? selectionArgs, string? sortOrder)
        {
            var segments = uri.PathSegments;
            var parameters = new List<object>();
            string? range = null;
            // Only the calendars, events, attendees and instances/when/begin/end paths are
            // recognised in this stub, while the Android calendar provider also serves others,
            // such as reminders and instances/whenbyday.
            var source = segments.FirstOrDefault() switch
            {
                "calendars" => "Calendars",
                "events" => "view_events",
                "attendees" => "view_attendees",
                "instances" when segments.Count == 4 && segments[1] == "when" => "view_instances",
                _ => null,
            };
            // An unknown path gives a null cursor in this stub, unlike the Android calendar
            // provider, which throws IllegalArgumentException for an unknown URL.
            if (source == null) return null;
            if (source == "view_instances")
            {
                // The instances overlapping [begin, end] of the URI.
                range = "begin <= ? AND end >= ?";
                parameters.Add(long.Parse(segments[3]));
                parameters.Add(long.Parse(segments[2]));
            }
            else if (segments.Count == 2)
            {
                range = "_id = ?";
                parameters.Add(long.Parse(segments[1]));
            }
            parameters.AddRange(selectionArgs ?? []);
            var where = string.Join(" AND ", new[] { range, string.IsNullOrEmpty(selection) ? null : $"({selection})" }.Where(c => c != null));
            var sql = $"SELECT {(projection == null ? "*" : string.Join(", ", projection))} FROM {source}"
                      + (where.Length > 0 ? " WHERE " + where : "")
                      + (string.IsNullOrEmpty(sortOrder) ? "" : " ORDER BY " + sortOrder);
            lock (_lock)
            {
                var stmt = SQLite3.Prepare2(Db.Handle, sql);
                try
                {
                    for (var i = 0; i < parameters.Count; i++)
                    {
                        if (parameters[i] is long l) SQLite3.BindInt64(stmt, i + 1, l);
                        else SQLite3.BindText(stmt, i + 1, (string)parameters[i], -1, new IntPtr(-1));
                    }
                    var columns = Enumerable.Range(0, SQLite3.ColumnCount(stmt)).Select(c => SQLite3.ColumnName16(stmt, c)).ToArray();
                    var rows = new List<object?[]>();
                    while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                    {
                        rows.Add(Enumerable.Range(0, columns.Length).Select(c => SQLite3.ColumnType(stmt, c) switch
                        {
                            SQLite3.ColType.Integer => SQLite3.ColumnInt64(stmt, c),
                            SQLite3.ColType.Float => SQLite3.ColumnDouble(stmt, c),
                            SQLite3.ColType.Null => (object?)null,
                            _ => SQLite3.ColumnString(stmt, c),
                        }).ToArray());
                    }
                    // Every row is read into memory before the statement is finalized, so this
                    // cursor needs no open statement, whereas Android's SQLite cursors fill their
                    // window from the query as they move.
                    return new RowsCursor(rows);
                }
                finally
                {
                    SQLite3.Finalize(stmt);
                }
            }
        }

        private SQLiteConnection Db
        {
            get
            {
                var path = Path.Combine(Host.DataDirectory, "calendar.db");
                if (_db != null && _path == path) return _db;
                _path = path;
                _db = new SQLiteConnection(path);
                foreach (var statement in Schema.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) _db.Execute(statement);
                return _db;
            }
        }

        private long Insert(string sql, params object?[] args)
        {
            lock (_lock)
            {
                Db.Execute(sql, args);
                return SQLite3.LastInsertRowid(Db.Handle);
            }
        }

        /// <summary>The provider tells the receivers that filter PROVIDER_CHANGED on content://com.android.calendar.</summary>
        private static void NotifyChange() =>
            Host.SendBroadcast(new Intent(Intent.ActionProviderChanged).SetData(CalendarContract.ContentUri));

        private sealed class RowsCursor(List<object?[]> rows) : Java.Lang.Object, ICursor
        {
            private int _position = -1;

            public int Count => rows.Count;

            public int GetInt(int columnIndex) => (int)GetLong(columnIndex);

            public long GetLong(int columnIndex) => Convert.ToInt64(rows[_position][columnIndex] ?? 0L);

            public string? GetString(int columnIndex) => rows[_position][columnIndex] is { } v ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;

            public bool MoveToFirst() => (_position = 0) < rows.Count;

            public bool MoveToNext() => ++_position < rows.Count;
        }
    }
}
