/*
 * Describes one cell of a month grid, which is a header cell, a week-number cell or a date cell,
 * chosen by the two flags given to the constructor. Name gives the cell's text, and IsCurrentMonth
 * tells whether the date falls in the year and month of the viewed date.
 */
using CalendarWidget.CalendarWidgetApp.Localization;
using System;
using System.Globalization;

namespace CalendarWidget.CalendarWidgetApp.Models
{
    public class DayItemModel
    {
        private readonly DateTimeOffset _viewDate;

        private readonly DayOfWeek _firstDayOfWeek;

        private static CultureInfo CurrentUiCulture => Cultures.CurrentUiCulture;

        public DayItemModel(DateTimeOffset viewDate, DateTime date, bool isHeader, bool isWeekNumber, DayOfWeek firstDayOfWeek)
        {
            _viewDate = viewDate;
            _firstDayOfWeek = firstDayOfWeek;
            // Only the calendar day is kept; the time of day is dropped before it is stored.
            Date = date.Date;
            IsHeader = isHeader;
            IsWeekNumber = isWeekNumber;
        }

        public DateTimeOffset Date { get; }

        public string Name
        {
            get
            {
                // Order matters: a cell flagged as both header and week number is the grid's
                // corner and shows "#" before the week-number case below can apply.
                if (IsHeader && IsWeekNumber) return "#";
                if (IsDate) return $"{Date.Day:D}";
                if (IsWeekNumber)
                {
                    // A week belongs to the year that holds at least four of its days, and weeks
                    // start on _firstDayOfWeek; that year is the year of the week's fourth day.
                    var weekOfYear = CurrentUiCulture.Calendar.GetWeekOfYear(
                        Date.Date.AddDays(3),
                        CalendarWeekRule.FirstFourDayWeek,
                        _firstDayOfWeek);
                    return $"{weekOfYear}";
                }
                // A header cell shows the abbreviated weekday name of its date, formatted with the
                // UI culture.
                return IsHeader ? Date.ToString("ddd", CurrentUiCulture) : "";
            }
        }

        /// <summary>
        /// Compares only calendar days against the device's current local date; header and
        /// week-number cells are never today.
        /// </summary>
        public bool IsToday => IsDate && Date.Date == DateTimeOffset.Now.Date;

        public bool IsCurrentMonth => Date.Year == _viewDate.Year && Date.Month == _viewDate.Month;

        public bool IsHeader { get; }

        public bool IsWeekNumber { get; }

        public bool IsDate => !IsHeader && !IsWeekNumber;
    }
}
