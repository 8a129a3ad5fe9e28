// Stand-in for Android.Provider.CalendarContract (Mono.Android): the calendar provider's URIs and
// column names (real values); the data is served by StandIn/CalendarProvider.cs.
namespace Android.Provider
{
    public enum CalendarAttendeesStatus
    {
        None = 0,
        Declined = 2,
    }

    public sealed partial class CalendarContract : Java.Lang.Object
    {
        public const string Authority = "com.android.calendar";
        public const string ExtraEventBeginTime = "beginTime";
        public const string ExtraEventEndTime = "endTime";

        public static Net.Uri? ContentUri { get; } = Net.Uri.Parse("content://" + Authority);

        public sealed partial class Calendars : Java.Lang.Object
        {
            public static Net.Uri? ContentUri { get; } = Net.Uri.Parse("content://" + Authority + "/calendars");

            public static partial class InterfaceConsts
            {
                public const string AccountName = "account_name";
                public const string CalendarColor = "calendar_color";
                public const string CalendarDisplayName = "calendar_displayName";
                public const string Id = "_id";
            }
        }

        public sealed partial class Events : Java.Lang.Object
        {
            public static Net.Uri? ContentUri { get; } = Net.Uri.Parse("content://" + Authority + "/events");
        }

        public sealed partial class Instances : Java.Lang.Object
        {
            public const string Begin = "begin";
            public const string EventId = "event_id";

            /// <summary>Append /begin/end (ms) to query the instances overlapping that range.</summary>
            public static Net.Uri? ContentUri { get; } = Net.Uri.Parse("content://" + Authority + "/instances/when");

            public static partial class InterfaceConsts
            {
                public const string AllDay = "allDay";
                public const string CalendarId = "calendar_id";
                public const string Description = "description";
                public const string DisplayColor = "displayColor";
                // End and EventId: the names the app projects; Java declares END and EVENT_ID on Instances itself.
                public const string End = "end";
                public const string EventId = "event_id";
                public const string EventEndTimezone = "eventEndTimezone";
                public const string EventStatus = "eventStatus";
                public const string EventTimezone = "eventTimezone";
                public const string Id = "_id";
                public const string Title = "title";
                public const string Visible = "visible";
            }
        }

        public sealed partial class Attendees : Java.Lang.Object
        {
            public static Net.Uri? ContentUri { get; } = Net.Uri.Parse("content://" + Authority + "/attendees");

            public static partial class InterfaceConsts
            {
                public const string EventId = "event_id";
                public const string SelfAttendeeStatus = "selfAttendeeStatus";
            }
        }
    }
}
