/*
 * Attribute that carries a settable integer resource id for a title.
 */
using System;

namespace CalendarWidget.CalendarWidgetApp.Attributes
{
    class TitleAttribute : Attribute
    {
        public int TitleResourceId { get; set; }
    }
}
