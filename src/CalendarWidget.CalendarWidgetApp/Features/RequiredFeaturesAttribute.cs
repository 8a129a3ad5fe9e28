/*
 * Attribute carrying a settable array of Feature values for whatever it marks.
 */
using System;

namespace CalendarWidget.CalendarWidgetApp.Features
{
    public class RequiredFeaturesAttribute : Attribute
    {
        public Feature[] RequiredFeatures;
    }
}
