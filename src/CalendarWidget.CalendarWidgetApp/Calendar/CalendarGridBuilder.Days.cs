using System;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

public partial class CalendarGridBuilder
{
    /// <summary>
    /// Fills the grid row by row: a header row of day names (after a "#" corner cell when week
    /// numbers are shown), then NumberOfDaysInView days starting on the first day of the week on or
    /// before the 1st of the viewed month, each week led by its week number cell when shown.
    /// </summary>
    private void GenerateDaysList()
    {
        _tracingEvent?.Invoke("Starting GenerateDaysList in CalendarGridBuilder");
        var firstOfMonth = new DateTime(_viewDate.Year, _viewDate.Month, 1);
        var daysBeforeFirst = ((int)firstOfMonth.DayOfWeek - (int)_firstDayOfWeek + 7) % 7;
        var firstDate = firstOfMonth.AddDays(-daysBeforeFirst);

        // The header cells carry the dates of the first week, so each shows its day name.
        if (ShouldAddWeekNumberDay(firstDate))
            _daysList.Add(CreateDateItem(firstDate, true, true));

        for (var i = 0; i < 7; i++)
            _daysList.Add(CreateDateItem(firstDate.AddDays(i), true));

        for (var i = 0; i < NumberOfDaysInView; i++)
        {
            var date = firstDate.AddDays(i);
            if (ShouldAddWeekNumberDay(date))
                _daysList.Add(CreateDateItem(date, false, true));

            _daysList.Add(CreateDateItem(date, false));
        }
    }
}
