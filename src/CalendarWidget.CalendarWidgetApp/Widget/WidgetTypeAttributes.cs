/*
 * Lookup tables record which widget types include a calendar part or an agenda part, and which
 * class backs each type. Extension methods on WidgetTypes query these tables, and the
 * configuration screen uses them to hide rows a widget type lacks.
 */
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.Calendar;
using System;
using System.Collections.Generic;
using System.Linq;
using CalendarWidget.CalendarWidgetApp.Utils;

namespace CalendarWidget.CalendarWidgetApp.Widget;

internal static class WidgetTypeAttributes
{
    /// <summary>
    /// CalendarWithAgenda appears in both lists, so both of its configuration rows are shown.
    /// </summary>
    internal static readonly IReadOnlyCollection<WidgetTypes> HasCalendar = new List<WidgetTypes>
    {
        WidgetTypes.Calendar,
        WidgetTypes.CalendarWithAgenda,
    };

    internal static readonly IReadOnlyCollection<WidgetTypes> HasAgenda = new List<WidgetTypes>
    {
        WidgetTypes.Agenda,
        WidgetTypes.CalendarWithAgenda,
    };

    /// <summary>
    /// Every widget type needs an entry here for GetClass to work.
    /// </summary>
    internal static readonly Dictionary<WidgetTypes, Type> WidgetTypeClasses = new()
    {
        { WidgetTypes.Agenda, typeof(AgendaWidget) },
        { WidgetTypes.Calendar, typeof(Calendar.CalendarWidget) },
        { WidgetTypes.CalendarWithAgenda, typeof(CalendarWithAgendaWidget) },
    };
}

internal static class WidgetTypeAttributesExtensions
{
    internal static bool HasCalendar(this WidgetTypes widgetType)
    {
        return WidgetTypeAttributes.HasCalendar.Contains(widgetType);
    }

    internal static bool HasAgenda(this WidgetTypes widgetType)
    {
        return WidgetTypeAttributes.HasAgenda.Contains(widgetType);
    }

    internal static Type GetClass(this WidgetTypes widgetType)
    {
        // The dictionary indexer throws KeyNotFoundException for a widget type that has no entry
        // in the map.
        return WidgetTypeAttributes.WidgetTypeClasses[widgetType];
    }
}
