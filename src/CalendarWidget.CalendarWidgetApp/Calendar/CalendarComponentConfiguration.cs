/*
 * Reads and writes the per-widget settings of the calendar grid: enable flags and ARGB colours for
 * the header, grid lines, grid header, current day, weekend days and week days, plus the first day
 * of the week, the year-month pattern, week numbers, weekend days, the events indicator and the
 * sun display. No value is cached: every getter reads WidgetDataManager and every setter writes to
 * it, under the widget id and a key built by GetKey. Setters log a change before they store the
 * new value. RequiredPermissions and the two Get… resolver methods turn stored values, including
 * sentinel values, into what callers need.
 */
using Android.Content;
using System;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Configurations;
using System.Collections.Generic;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// Each instance is bound to one widget id. Because nothing is held in memory, two instances built
/// for the same id see the same stored values.
/// </summary>
public class CalendarComponentConfiguration : BaseConfiguration<CalendarComponentConfiguration>,
    ICalendarComponentStyle
{
    /// <summary>
    /// The id goes to the base class, and it becomes the _appWidgetId that every getter and setter
    /// passes to WidgetDataManager.
    /// </summary>
    public CalendarComponentConfiguration(int appWidgetId) : base(appWidgetId)
    {
    }

    public IReadOnlyCollection<Permission> RequiredPermissions
    {
        // The list is rebuilt from the current settings on each read. CalendarRead comes before
        // Location. With EventsIndicator None and ShowSun false, the result is empty.
        get
        {
            List<Permission> permissions = [];

            // Every event indicator except None needs read access to the calendar. The default,
            // Dots, therefore needs it too.
            if (EventsIndicator != EventsIndicatorTypes.None)
            {
                permissions.Add(Permission.CalendarRead);
            }

            // ShowSun already returns false without an active subscription, so Location is asked
            // for only when the sun is both enabled and paid for.
            if (ShowSun)
            {
                permissions.Add(Permission.Location);
            }

            return permissions;
        }
    }

    /// <summary>
    /// Each "…Enabled" flag pairs with the colour property after it. The colour keeps its stored or
    /// default value while the flag is false.
    /// </summary>
    public bool HeaderBackgroundColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(HeaderBackgroundColorEnabled)), false);
        set
        {
            // This has to run before SetValue, because the getter used for the old value reads the
            // store. If the write came first, the old and new values would always match.
            this.LogIfPropertyChanged(HeaderBackgroundColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(HeaderBackgroundColorEnabled)), value);
        }
    }

    public int HeaderBackgroundColor
    {
        // The constructor arguments are red, green, blue, alpha. (0, 0, 0, 170) is black at alpha
        // 0xAA, so ToArgb gives 0xAA000000, which as a signed int is -1442840576.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(HeaderBackgroundColor)),
            new Android.Graphics.Color(0, 0, 0, 170).ToArgb());
        set
        {
            this.LogIfPropertyChanged(HeaderBackgroundColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(HeaderBackgroundColor)), value);
        }
    }

    public bool HeaderTextColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(HeaderTextColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(HeaderTextColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(HeaderTextColorEnabled)), value);
        }
    }

    public int HeaderTextColor
    {
        // Color.Rgb gives full alpha, so the default is opaque white, 0xFFFFFFFF, or -1 as an int.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(HeaderTextColor)),
            Android.Graphics.Color.Rgb(255, 255, 255).ToArgb());
        set
        {
            this.LogIfPropertyChanged(HeaderTextColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(HeaderTextColor)), value);
        }
    }

    public bool GridLinesEnabled
    {
        // Without pro features this reads false whatever is stored. A stored true reappears once
        // ProFeaturesEnabled becomes true.
        get => PurchasedProducts.ProFeaturesEnabled &&
               WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(GridLinesEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(GridLinesEnabled, value);

            // The value is stored even when pro features are off, so a setting saved then takes
            // effect later.
            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridLinesEnabled)), value);
        }
    }

    public int GridLinesColor
    {
        // The default is (255, 255, 176) at alpha 192, a partly transparent light colour.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(GridLinesColor)),
            new Android.Graphics.Color(255, 255, 176, 192).ToArgb());
        set
        {
            this.LogIfPropertyChanged(GridLinesColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridLinesColor)), value);
        }
    }

    public bool GridHeaderBackgroundColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(GridHeaderBackgroundColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(GridHeaderBackgroundColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridHeaderBackgroundColorEnabled)), value);
        }
    }

    public int GridHeaderBackgroundColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(GridHeaderBackgroundColor)),
            new Android.Graphics.Color(0, 0, 0, 170).ToArgb());
        set
        {
            this.LogIfPropertyChanged(GridHeaderBackgroundColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridHeaderBackgroundColor)), value);
        }
    }

    public bool GridHeaderTextColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(GridHeaderTextColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(GridHeaderTextColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridHeaderTextColorEnabled)), value);
        }
    }

    public int GridHeaderTextColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(GridHeaderTextColor)),
            Android.Graphics.Color.Rgb(255, 255, 255).ToArgb());
        set
        {
            this.LogIfPropertyChanged(GridHeaderTextColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(GridHeaderTextColor)), value);
        }
    }

    public bool CurrentDayBackgroundColorEnabled
    {
        // This is the only enable flag here whose default is true, so the current day is
        // highlighted out of the box.
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(CurrentDayBackgroundColorEnabled)), true);
        set
        {
            this.LogIfPropertyChanged(CurrentDayBackgroundColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(CurrentDayBackgroundColorEnabled)), value);
        }
    }

    public int CurrentDayBackgroundColor
    {
        // The default is (204, 255, 204) at alpha 68, a faint tint that lets the cell background
        // show through.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(CurrentDayBackgroundColor)),
            new Android.Graphics.Color(204, 255, 204, 68).ToArgb());
        set
        {
            this.LogIfPropertyChanged(CurrentDayBackgroundColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(CurrentDayBackgroundColor)), value);
        }
    }

    public CurrentDayIndicatorTypes CurrentDayIndicator
    {
        // Enums are stored as ints and cast back on read, so the enum member values must stay the
        // same or saved choices will map to other members.
        get => (CurrentDayIndicatorTypes)WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(CurrentDayIndicator)),
            (int)CurrentDayIndicatorTypes.Rectangle);
        set
        {
            this.LogIfPropertyChanged(CurrentDayIndicator, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(CurrentDayIndicator)), (int)value);
        }
    }

    public bool CurrentDayTextColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(CurrentDayTextColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(CurrentDayTextColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(CurrentDayTextColorEnabled)), value);
        }
    }

    public int CurrentDayTextColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(CurrentDayTextColor)),
            Android.Graphics.Color.Rgb(255, 255, 255).ToArgb());
        set
        {
            this.LogIfPropertyChanged(CurrentDayTextColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(CurrentDayTextColor)), value);
        }
    }

    public int FirstDayOfWeek
    {
        // -1 is a sentinel meaning "follow the system". Any other value is a DayOfWeek number,
        // where 0 is Sunday.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(FirstDayOfWeek)), -1);
        set
        {
            this.LogIfPropertyChanged(FirstDayOfWeek, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(FirstDayOfWeek)), value);
        }
    }

    public DayOfWeek GetFirstDayOfWeek()
    {
        int firstDay = FirstDayOfWeek;

        // Example: a stored -1 returns CalendarService.SystemFirstDayOfWeek, and a stored 1
        // returns Monday.
        return (DayOfWeek)(firstDay == -1 ? (int)CalendarService.SystemFirstDayOfWeek : firstDay);
    }

    public string YearMonthPattern
    {
        // "System Pattern" is a sentinel string, not a format. GetYearMonthPattern swaps it for
        // the culture's pattern.
        get => WidgetDataManager.GetStringValue(_appWidgetId, GetKey(nameof(YearMonthPattern)), "System Pattern");
        set
        {
            this.LogIfPropertyChanged(YearMonthPattern, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(YearMonthPattern)), value);
        }
    }

    public string GetYearMonthPattern()
    {
        string yearMonthPattern = YearMonthPattern;

        // The match is exact and case-sensitive. Any other string, even an empty one, is returned
        // as the pattern itself.
        return yearMonthPattern == "System Pattern"
            ? System.Globalization.DateTimeFormatInfo.CurrentInfo.YearMonthPattern
            : yearMonthPattern;
    }

    public bool ShowWeekNumber
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(ShowWeekNumber)), false);
        set
        {
            this.LogIfPropertyChanged(ShowWeekNumber, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(ShowWeekNumber)), value);
        }
    }

    public IReadOnlyCollection<DayOfWeek> WeekendDays
    {
        // Only a null result falls back to Saturday and Sunday. A non-null empty collection is
        // kept, which means no weekend days.
        get => WidgetDataManager.GetCollection<DayOfWeek>(_appWidgetId, GetKey(nameof(WeekendDays))) ??
               [DayOfWeek.Saturday, DayOfWeek.Sunday];
        set
        {
            // Collections use their own change logger, because they cannot be compared with the
            // single-value helper.
            this.LogIfCollectionChanged(WeekendDays, value);

            WidgetDataManager.SetCollection(_appWidgetId, GetKey(nameof(WeekendDays)), value);
        }
    }

    public bool WeekendDaysBackgroundColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(WeekendDaysBackgroundColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(WeekendDaysBackgroundColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekendDaysBackgroundColorEnabled)), value);
        }
    }

    public int WeekendDaysBackgroundColor
    {
        // The default is a light red at alpha 51, about 20% opacity.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(WeekendDaysBackgroundColor)),
            new Android.Graphics.Color(255, 104, 104, 51).ToArgb());
        set
        {
            this.LogIfPropertyChanged(WeekendDaysBackgroundColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekendDaysBackgroundColor)), value);
        }
    }

    public bool WeekendDaysTextColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(WeekendDaysTextColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(WeekendDaysTextColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekendDaysTextColorEnabled)), value);
        }
    }

    public int WeekendDaysTextColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(WeekendDaysTextColor)),
            Android.Graphics.Color.Rgb(255, 255, 255).ToArgb());
        set
        {
            this.LogIfPropertyChanged(WeekendDaysTextColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekendDaysTextColor)), value);
        }
    }

    public bool WeekDaysBackgroundColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(WeekDaysBackgroundColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(WeekDaysBackgroundColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekDaysBackgroundColorEnabled)), value);
        }
    }

    public int WeekDaysBackgroundColor
    {
        // The default is a light blue at alpha 51, to match the weekend tint.
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(WeekDaysBackgroundColor)),
            new Android.Graphics.Color(209, 209, 255, 51).ToArgb());
        set
        {
            this.LogIfPropertyChanged(WeekDaysBackgroundColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekDaysBackgroundColor)), value);
        }
    }

    public bool WeekDaysTextColorEnabled
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(WeekDaysTextColorEnabled)), false);
        set
        {
            this.LogIfPropertyChanged(WeekDaysTextColorEnabled, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekDaysTextColorEnabled)), value);
        }
    }

    public int WeekDaysTextColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(WeekDaysTextColor)),
            Android.Graphics.Color.Rgb(255, 255, 255).ToArgb());
        set
        {
            this.LogIfPropertyChanged(WeekDaysTextColor, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(WeekDaysTextColor)), value);
        }
    }

    public EventsIndicatorTypes EventsIndicator
    {
        // With Dots as the default, a new widget asks for calendar read access through
        // RequiredPermissions before any setting is changed.
        get => (EventsIndicatorTypes)WidgetDataManager.GetIntValue(_appWidgetId, GetKey(nameof(EventsIndicator)),
            (int)EventsIndicatorTypes.Dots);
        set
        {
            this.LogIfPropertyChanged(EventsIndicator, value);

            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(EventsIndicator)), (int)value);
        }
    }

    public bool ShowSun
    {
        // This reads false unless HasActiveSubscriptions is true. Subscription state thus controls
        // both the sun display and the Location permission request.
        get => PurchasedProducts.HasActiveSubscriptions &&
               WidgetDataManager.GetBoolValue(_appWidgetId, GetKey(nameof(ShowSun)), false);
        set
        {
            this.LogIfPropertyChanged(ShowSun, value);

            // As with grid lines, the raw choice is stored even when the getter masks it.
            WidgetDataManager.SetValue(_appWidgetId, GetKey(nameof(ShowSun)), value);
        }
    }

    private string GetKey(string key)
    {
        // The key joins the runtime type's full name and the property name, e.g.
        // "CalendarWidget.CalendarWidgetApp.Calendar.CalendarComponentConfiguration.ShowSun".
        // Renaming the class, namespace or a property, or using a subclass, changes the key, and
        // earlier saved values then read as defaults.
        return GetType().FullName + "." + key;
    }
}
