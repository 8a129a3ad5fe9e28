using Xunit;
using static CalendarWidget.Tests.PhoneHelper;

namespace CalendarWidget.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void J2_AddedCalendarWidgetIsDrawn()
        {
            var id = AddWidget("AddCalendarWidgetContainer");

            Assert.Contains("TitleTextView TextView", Widget(id));
        }
    }
}
