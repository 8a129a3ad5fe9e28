/*
 * Builds the RemoteViews for a widget's calendar grid: a flat list of header, week-number and date
 * cells is turned into rows of styled cells, with a border bitmap behind them. The constructor
 * loads the widget's configuration, fills _daysList through GenerateDaysList and then loads the
 * events for the span of dates in that list. That order is required, because the event filter's
 * dates come from the day list and the day items use the configured first day of the week.
 * GetGridRows then walks _daysList in order. For each cell it sets colours, the today highlight, a
 * click intent and event indicators, and it packs the cells into rows of GetColumnsCount cells.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Models;
using CalendarWidget.CalendarWidgetApp.RemoteView;
using CalendarWidget.CalendarWidgetApp.Utils;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationConstants = CalendarWidget.ApplicationManager.ApplicationConstants;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

public partial class CalendarGridBuilder
{
    private const int NumberOfDaysInView = 42;
    /// <summary>
    /// Pixel size of each square cell bitmap. GetBackgroundBitmap also uses it to size the whole
    /// grid.
    /// </summary>
    private const int CellBitmapSize = 50;
    /// <summary>
    /// Stroke of one cell border. The outer grid border uses twice this value.
    /// </summary>
    private const int GridLinesWidth = 1;
    private const int CurrentDayCornerRadius = 5;
    private const int EventIndicatorDefaultHeight = 2;

    /// <summary>
    /// Optional tracing callback. It may be null because every call goes through ?.Invoke.
    /// </summary>
    private readonly Action<string> _tracingEvent;

    /// <summary>
    /// Holds header, week-number and date items in display order, read row by row with
    /// GetColumnsCount items per row.
    /// </summary>
    private readonly List<DayItemModel> _daysList = new();
    /// <summary>
    /// Set once by GetCalendarEvents. GetDayEvents filters it per cell.
    /// </summary>
    private IReadOnlyCollection<CalendarEventModel> _calendarEvents;
    private readonly Context _context;
    private readonly int _appWidgetId;
    private readonly string _dayClickAction;
    private readonly ILogger<CalendarGridBuilder> _logger;
    private readonly Type _broadcastReceiver;
    private readonly WidgetConfiguration _widgetConfiguration;
    private readonly CalendarComponentConfiguration _calendarComponentConfiguration;
    private readonly DateTimeOffset _viewDate;
    private readonly DayOfWeek _firstDayOfWeek;

    public CalendarGridBuilder(Context context, Type broadcastReceiver, DateTimeOffset viewDate, int appWidgetId,
        string dayClickAction, Action<string> tracingEvent)
    {
        _tracingEvent = tracingEvent;
        _tracingEvent?.Invoke("Creating CalendarGridBuilder");
        _context = context;
        _broadcastReceiver = broadcastReceiver;
        _logger = ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<CalendarGridBuilder>>();

        _viewDate = viewDate;

        _appWidgetId = appWidgetId;

        _dayClickAction = dayClickAction;

        _widgetConfiguration = new WidgetConfiguration(_appWidgetId);
        _calendarComponentConfiguration = _widgetConfiguration.CalendarComponent;
        // Read before GenerateDaysList runs, since CreateDateItem and ShouldAddWeekNumberDay both
        // depend on it.
        _firstDayOfWeek = _calendarComponentConfiguration.GetFirstDayOfWeek();

        GenerateDaysList();

        GetCalendarEvents();
    }

    /// <summary>
    /// A week-number cell is wanted only before a date that falls on the configured first day of
    /// the week, which starts each row.
    /// </summary>
    private bool ShouldAddWeekNumberDay(DateTime date)
    {
        return _calendarComponentConfiguration.ShowWeekNumber && date.DayOfWeek == _firstDayOfWeek;
    }

    private void GetCalendarEvents()
    {
        _tracingEvent?.Invoke("Starting GetCalendarEvents in CalendarGridBuilder");
        // The range covers only IsDate items, from the earliest date up to the day after the
        // latest, so events on the last shown day are included. Min and Max throw if the list
        // holds no date items.
        var filter = new CalendarEventFilter
        {
            AppWidgetId = _appWidgetId,
            SelectedCalendars = _widgetConfiguration.SelectedCalendars,
            StartDate = _daysList.Where(d => d.IsDate).Min(d => d.Date),
            EndDate = _daysList.Where(d => d.IsDate).Max(d => d.Date).AddDays(1)
        };

        _calendarEvents = CalendarService.GetCalendarEvents<CalendarGridBuilder>(_context, _logger, filter);
    }

    /// <summary>
    /// Seven weekday columns, plus one when week numbers are shown.
    /// </summary>
    public int GetColumnsCount()
    {
        var columnsCount = 7;
        if (_calendarComponentConfiguration.ShowWeekNumber)
            columnsCount++;

        return columnsCount;
    }

    private DayItemModel CreateDateItem(DateTime date, bool isHeader, bool isWeekNumber = false)
    {
        return new DayItemModel(_viewDate, date, isHeader, isWeekNumber, _firstDayOfWeek);
    }

    public int Count => _daysList.Count;
    /// <summary>
    /// Integer division, so 56 items over 8 columns gives 7 rows. Any remainder is not counted.
    /// </summary>
    private int RowsCount => Count / GetColumnsCount();

    /// <summary>
    /// Cells are added to the current row in list order. A row joins the result only once it holds
    /// GetColumnsCount cells, and then a fresh row is started.
    /// </summary>
    public List<RemoteViews> GetGridRows()
    {
        _tracingEvent?.Invoke("Starting GetGridRows in CalendarGridBuilder");
        var result = new List<RemoteViews>();

        RemoteViews row;
        int countInRow;

        void InitRow()
        {
            // A null PackageName falls back to an empty string.
            row = new RemoteViews(_context.PackageName ?? "", Resource.Layout.CalendarGridRow);
            countInRow = 0;
        }

        InitRow();
        for (var i = 0; i < Count; i++)
        {
            row.AddView(Resource.Id.grid_row_layout, GetViewAt(i));
            if (++countInRow == GetColumnsCount())
            {
                result.Add(row);
                InitRow();
            }
        }

        return result;
    }

    public DayItemModel GetItemAt(int position)
    {
        return _daysList[position];
    }

    /// <summary>
    /// Styling runs for every item. Only date items get a click intent and event indicators, so
    /// header and week-number cells stay inert.
    /// </summary>
    private RemoteViews GetViewAt(int position)
    {
        var dayItem = GetItemAt(position);

        var remoteView = new RemoteViews(_context.PackageName ?? "", Resource.Layout.CalendarDayLayout);

        remoteView.SetTextViewText(Resource.Id.day_cell_text, dayItem.Name);
        SetItemTextColor(remoteView, dayItem);
        SetItemBackgroundColor(remoteView, dayItem);
        SetCurrentDayBackground(remoteView, dayItem);

        if (dayItem.IsDate)
        {
            SetOpenCalendarOnClick(remoteView, dayItem, position);
            AddEventsIndicator(remoteView, dayItem);
        }

        return remoteView;
    }

    /// <summary>
    /// Returns null when grid lines are off. Otherwise it draws the outer border at double stroke
    /// width: with 8 columns and 7 rows the bitmap is 400 by 350 pixels with a 2-pixel stroke.
    /// </summary>
    public Bitmap GetBackgroundBitmap()
    {
        _tracingEvent?.Invoke("Starting GetBackgroundBitmap in CalendarGridBuilder");
        if (!_calendarComponentConfiguration.GridLinesEnabled)
            return null;

        var width = CellBitmapSize * GetColumnsCount();
        var height = CellBitmapSize * RowsCount;

        return CreateRectangleBitmap(
            null,
            _calendarComponentConfiguration.GridLinesColor.ToColor(),
            width,
            height,
            GridLinesWidth * 2);
    }

    /// <summary>
    /// The first enabled rule wins, in this order: today, header, weekend, weekday, then the
    /// widget's default text colour.
    /// </summary>
    private void SetItemTextColor(RemoteViews remoteView, DayItemModel dayItem)
    {
        int? textColor = null;

        //CURRENT DAY
        if (dayItem.IsToday && _calendarComponentConfiguration.CurrentDayTextColorEnabled)
            textColor = _calendarComponentConfiguration.CurrentDayTextColor;

        //HEADER
        if (textColor == null && dayItem.IsHeader &&
            _calendarComponentConfiguration.GridHeaderTextColorEnabled)
        {
            textColor = _calendarComponentConfiguration.GridHeaderTextColor;
        }

        //WEEKEND DAYS
        if (textColor == null && _calendarComponentConfiguration.WeekendDays
                .Contains(dayItem.Date.DayOfWeek) &&
            _calendarComponentConfiguration.WeekendDaysTextColorEnabled)
        {
            textColor = _calendarComponentConfiguration.WeekendDaysTextColor;
        }

        //WEEK DAYS
        if (textColor == null && !_calendarComponentConfiguration.WeekendDays.Contains(dayItem.Date.DayOfWeek) &&
            _calendarComponentConfiguration.WeekDaysTextColorEnabled)
        {
            textColor = _calendarComponentConfiguration.WeekDaysTextColor;
        }

        //DEFAULT
        textColor ??= _widgetConfiguration.WidgetStyle.DefaultTextColor;

        // Non-header cells outside the current month are dimmed: saturation is multiplied by 0.5
        // and alpha by 0.6666667. An opaque alpha of 255 becomes about 170.
        if (!dayItem.IsHeader && !dayItem.IsCurrentMonth)
            textColor = textColor.Value.ToColor().MultiplySaturation(0.5f).MultiplyAlpha(0.6666667f).ToArgb();

        remoteView.SetInt(Resource.Id.day_cell_text, "setTextColor",
            textColor.Value);
    }

    /// <summary>
    /// The background follows the same order as the text colour, minus the today rule: header,
    /// weekend, weekday, then transparent.
    /// </summary>
    private void SetItemBackgroundColor(RemoteViews remoteView, DayItemModel dayItem)
    {
        int? backgroundColor = null;
        if (dayItem.IsHeader && _calendarComponentConfiguration.GridHeaderBackgroundColorEnabled)
            backgroundColor = _calendarComponentConfiguration.GridHeaderBackgroundColor;


        if (backgroundColor == null && _calendarComponentConfiguration.WeekendDays
                .Contains(dayItem.Date.DayOfWeek) &&
            _calendarComponentConfiguration.WeekendDaysBackgroundColorEnabled)
        {
            backgroundColor = _calendarComponentConfiguration.WeekendDaysBackgroundColor;
        }


        if (backgroundColor == null &&
            !_calendarComponentConfiguration.WeekendDays.Contains(dayItem.Date.DayOfWeek) &&
            _calendarComponentConfiguration.WeekDaysBackgroundColorEnabled)
        {
            backgroundColor = _calendarComponentConfiguration.WeekDaysBackgroundColor;
        }

        backgroundColor ??= Color.Transparent.ToArgb();

        int? gridLinesColor = _calendarComponentConfiguration.GridLinesEnabled
            ? _calendarComponentConfiguration.GridLinesColor
            : null;

        // With grid lines off, the plain colour goes straight onto the cell layout.
        if (gridLinesColor == null)
        {
            remoteView.SetInt(Resource.Id.day_cell_layout, "setBackgroundColor", backgroundColor.Value);
            return;
        }

        // With grid lines on, the fill and a 1-pixel border are drawn into one bitmap on the
        // cell's top image view. Borders of neighbouring cells then line up into a grid.
        var backgroundBitmap = CreateRectangleBitmap(
            backgroundColor.Value.ToColor(),
            gridLinesColor.Value.ToColor(),
            CellBitmapSize,
            CellBitmapSize,
            GridLinesWidth);
        remoteView.SetImageViewBitmap(Resource.Id.day_cell_layout_top, backgroundBitmap);
    }

    private void SetCurrentDayBackground(RemoteViews remoteView, DayItemModel dayItem)
    {
        // Nothing is drawn unless the item is today and the highlight is enabled.
        bool isCurrentDayFilterEnabled =
            dayItem.IsToday && _calendarComponentConfiguration.CurrentDayBackgroundColorEnabled;
        if (!isCurrentDayFilterEnabled)
            return;

        var currentDayBackgroundColor = _calendarComponentConfiguration.CurrentDayBackgroundColor;
        var currentDayColor = currentDayBackgroundColor.ToColor();

        int viewId;
        Bitmap indicatorBitmap;
        // Circle mode uses the circle image view; any other indicator type falls back to the
        // rounded square. The chosen view is made visible because it is shown only here.
        if (_calendarComponentConfiguration.CurrentDayIndicator == CurrentDayIndicatorTypes.Circle)
        {
            viewId = Resource.Id.day_cell_circle_bg;
            // A radius of 25 gives a 50 by 50 bitmap, matching CellBitmapSize.
            indicatorBitmap = CreateCircleBitmap(currentDayColor, 25);
        }
        else
        {
            viewId = Resource.Id.day_cell_square_bg;
            indicatorBitmap = CreateRoundedRectangleBitmap(
                currentDayColor,
                CellBitmapSize,
                CellBitmapSize,
                CurrentDayCornerRadius);
        }

        remoteView.SetViewVisibility(viewId, ViewStates.Visible);
        remoteView.SetImageViewBitmap(viewId, indicatorBitmap);
    }

    /// <summary>
    /// The bitmap is 2 × radius on each side, and the circle is centred in it so it touches all
    /// four edges.
    /// </summary>
    private Bitmap CreateCircleBitmap(Color color, int radius)
    {
        var conf = Bitmap.Config.Argb8888;
        var bitmap = Bitmap.CreateBitmap(radius * 2, radius * 2, conf);
        var canvas = new Canvas(bitmap);
        var paint = new Paint();
        paint.SetARGB(color.A, color.R, color.G, color.B);
        canvas.DrawCircle(radius, radius, radius, paint);

        return bitmap;
    }

    /// <summary>
    /// Fills the whole bitmap with a rectangle whose corners are rounded by cornerRadius on both
    /// axes.
    /// </summary>
    private Bitmap CreateRoundedRectangleBitmap(Color color, int width, int height, float cornerRadius)
    {
        var conf = Bitmap.Config.Argb8888;
        var bitmap = Bitmap.CreateBitmap(width, height, conf);
        var canvas = new Canvas(bitmap);
        var paint = new Paint();
        paint.SetARGB(color.A, color.R, color.G, color.B);
        canvas.DrawRoundRect(0, 0, width, height, cornerRadius, cornerRadius, paint);

        return bitmap;
    }

    /// <summary>
    /// The fill is set only when backgroundColor has a value, and the stroke only when strokeColor
    /// does. The drawable is bounded to the full bitmap before drawing.
    /// </summary>
    public Bitmap CreateRectangleBitmap(
        Color? backgroundColor,
        Color? strokeColor,
        int width,
        int height,
        int strokeWidth)
    {
        var conf = Bitmap.Config.Argb8888;
        var bitmap = Bitmap.CreateBitmap(width, height, conf);
        var canvas = new Canvas(bitmap);

        var gd = new GradientDrawable();

        if (backgroundColor != null)
            gd.SetColor(backgroundColor.Value);

        if (strokeColor != null)
            gd.SetStroke(strokeWidth, strokeColor.Value);

        gd.SetBounds(0, 0, width, height);
        gd.Draw(canvas);

        return bitmap;
    }

    private void SetOpenCalendarOnClick(RemoteViews remoteView, DayItemModel dayItem, int position)
    {
        // The date is stored in round-trip "O" format so the receiver can parse it back exactly.
        var bundle = new Bundle();
        bundle.PutString(IntentExtraKeys.Date,
            dayItem.Date.ToString("O"));

        // Android hands back an already registered matching PendingIntent with its old extras.
        // Cancelling the one for this action and position first lets the next call register a
        // fresh one carrying this cell's date. Appending the position keeps each cell's action
        // distinct.
        Intents.Creation.CreatePendingIntent(
                _context,
                _broadcastReceiver,
                _dayClickAction + position,
                _appWidgetId,
                bundle,
                PendingIntentFlags.Immutable)
            .Cancel();

        var pendingIntent = Intents.Creation.CreatePendingIntent(
            _context,
            _broadcastReceiver,
            _dayClickAction + position,
            _appWidgetId,
            bundle,
            PendingIntentFlags.Immutable);

        remoteView
            .SetOnClickPendingIntent(Resource.Id.day_cell_layout_top, pendingIntent);
    }

    /// <summary>
    /// Bars use the default height of 2 dip and dots double it to 4. None, or any unknown value,
    /// hides the events container and adds nothing.
    /// </summary>
    private void AddEventsIndicator(RemoteViews remoteView, DayItemModel dayItem)
    {
        IReadOnlyCollection<RemoteViews> elements = null;

        int height = EventIndicatorDefaultHeight;
        switch (_calendarComponentConfiguration.EventsIndicator)
        {
            case EventsIndicatorTypes.Bar:
                elements = GetCalendarEventsBarViews(dayItem);
                break;
            case EventsIndicatorTypes.Dots:
                elements = GetCalendarEventsDotViews(dayItem);
                height *= 2;
                break;
            case EventsIndicatorTypes.None:
            default:
                remoteView.SetViewVisibility(Resource.Id.grid_view_day_events, ViewStates.Gone);
                break;
        }

        // Reached with null only in the hidden case. An empty collection still sets the height but
        // adds no views.
        if (elements == null)
        {
            return;
        }

        remoteView.SetViewLayoutHeight(Resource.Id.grid_view_day_events, height, ComplexUnitType.Dip);
        foreach (var element in elements)
            remoteView.AddView(Resource.Id.grid_view_day_events, element);
    }

    /// <summary>
    /// One bar per event overlapping the day, each coloured with the event's DisplayColor, in the
    /// order the events were returned.
    /// </summary>
    private IReadOnlyCollection<RemoteViews> GetCalendarEventsBarViews(DayItemModel dayItem)
    {
        List<RemoteViews> result = new();
        var dayEvents = GetDayEvents(dayItem);
        foreach (var calendarEvent in dayEvents)
        {
            var v = new RemoteViews(_context.PackageName ?? "", Resource.Layout.CalendarEventIndicator);
            v.SetInt(Resource.Id.day_cell_event_indicator, "setBackgroundColor", calendarEvent.DisplayColor);
            result.Add(v);
        }

        return result;
    }

    private IReadOnlyCollection<RemoteViews> GetCalendarEventsDotViews(DayItemModel dayItem)
    {
        List<RemoteViews> result = new();
        var dayEvents = GetDayEvents(dayItem);

        // Keeps the three calendars with the most events that day. OrderByDescending is stable, so
        // ties keep their first-seen order.
        var distinctCalendars = dayEvents.GroupBy(e => e.CalendarId).Select(g => new
        {
            CalendarId = g.Key,
            Count = g.Count()
        }
        ).OrderByDescending(g => g.Count).Take(3).ToList();

        var maxDots = dayEvents.Where(e => distinctCalendars.Select(c => c.CalendarId).Contains(e.CalendarId))
            .ToList();

        // Walks backwards from the end, removing an event only while its calendar still has
        // another event in the list, until at most three remain. This keeps one dot per kept
        // calendar. Example: calendars A,A,B,C: C and B stay as singles, the A at index 1 is
        // removed, leaving A,B,C.
        int index = maxDots.Count - 1;
        while (maxDots.Count > 3)
        {
            var lastEvent = maxDots[index];
            if (maxDots.Count(e => e.CalendarId == lastEvent.CalendarId) > 1)
            {
                maxDots.Remove(lastEvent);
            }

            index--;
        }

        foreach (var calendarEvent in maxDots)
        {
            var v = new RemoteViews(_context.PackageName ?? "", Resource.Layout.CalendarEventDot);
            const int viewId = Resource.Id.ic_dot;
            // A radius of 10 gives a 20-pixel dot.
            var bitmap = CreateCircleBitmap(calendarEvent.DisplayColor.ToColor(),
                10);
            v.SetImageViewBitmap(viewId, bitmap);
            result.Add(v);
        }

        return result;
    }

    /// <summary>
    /// An event counts for the day if it starts before the next midnight and ends after the day's
    /// start. An event ending exactly at midnight is therefore not shown on the following day.
    /// </summary>
    private IReadOnlyCollection<CalendarEventModel> GetDayEvents(DayItemModel dayItem)
    {
        return _calendarEvents
            .Where(e =>
                e.EventStartDate < dayItem.Date.AddDays(1) && e.EventEndDate > dayItem.Date)
            .ToList();
    }
}
