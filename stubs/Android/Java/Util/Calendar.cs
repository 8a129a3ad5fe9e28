// Stand-in for Java.Util.Calendar (Mono.Android): the first day of the week of the current culture.
using System.Globalization;

namespace Java.Util
{
    public partial class Calendar : Lang.Object
    {
        public static Calendar Instance => new();

        /// <summary>Sunday = 1 ... Saturday = 7.</summary>
        public int FirstDayOfWeek => (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 1;
    }
}
