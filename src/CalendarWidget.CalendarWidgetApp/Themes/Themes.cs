/*
 * Defines the built-in widget themes and the lighter model that the picker grid shows. Each
 * ThemeModel holds colours for the widget as a whole and for its calendar and agenda parts, and
 * ThemesList builds the six themes once and caches them. ThemesActivity turns them into
 * ThemeSelectorModel items for the grid. It then looks the chosen theme up by Id and calls each
 * part's ApplyTo on a widget configuration. Colours are stored as packed ARGB ints from Android's
 * Color.
 */
using Android.Graphics;
using CalendarWidget.CalendarWidgetApp.Utils;

namespace CalendarWidget.CalendarWidgetApp.Themes
{
    /// <summary>
    /// A full theme: a display name and a preview image as resource ids, a pro flag, and one style
    /// object for each widget part.
    /// </summary>
    public class ThemeModel
    {
        /// <summary>
        /// Creating all three parts up front means a theme that leaves a part out of its
        /// initializer still has one. No entry in GetList sets AgendaComponentTheme, so every theme
        /// applies a default agenda style.
        /// </summary>
        public ThemeModel()
        {
            WidgetTheme = new WidgetTheme();
            AgendaComponentTheme = new Agenda.AgendaComponentTheme();
            CalendarComponentTheme = new Calendar.CalendarComponentTheme();
        }
        
        /// <summary>
        /// The lookup key for ThemesActivity.ApplyTheme. That method uses First, so it throws when
        /// no theme has the id; with a duplicate id, the first theme in list order wins.
        /// </summary>
        public int Id { get; set; }
        public int TitleStringId { get; set; }
        /// <summary>
        /// When true, the picker hides the theme unless pro features should be shown, and it locks
        /// the theme until they are enabled.
        /// </summary>
        public bool RequirePro { get; set; }
        public int ImageDrawableId { get; set; }
        public WidgetTheme WidgetTheme { get; set; }
        public Calendar.CalendarComponentTheme CalendarComponentTheme { get; set; }
        public Agenda.AgendaComponentTheme AgendaComponentTheme { get; set; }
    }

    /// <summary>
    /// The picker's view of a theme. Title is the resolved string rather than a resource id, and
    /// IsSelected is the only value the grid changes.
    /// </summary>
    public class ThemeSelectorModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int ImageDrawableId { get; set; }
        /// <summary>
        /// Set by ThemeSelectorAdapter.SelectElement, which keeps at most one theme selected.
        /// </summary>
        public bool IsSelected { get; set; }
        public bool RequirePro { get; set; }
    }

    public static class ThemesList
    {
        /// <summary>
        /// Built on the first read and then kept, so later reads return the same array and the same
        /// ThemeModel objects.
        /// </summary>
        private static ThemeModel[] _themes;

        public static ThemeModel[] Themes => _themes ??= GetList();

        /// <summary>
        /// A colour with three arguments is fully opaque, and a fourth argument is alpha out of
        /// 255, so an alpha of 104 is about 41 percent opaque. Any field not set here keeps that
        /// part's own default.
        /// </summary>
        private static ThemeModel[] GetList()
        {
            // Id 1, free: a white background with dark gray text and a circle on the current day.
            var defaultDark = new ThemeModel
            {
                Id = 1,
                RequirePro = false,
                TitleStringId = Resource.String.themes_default_dark,
                ImageDrawableId = Resource.Drawable.theme_default_dark_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = Color.White.ToArgb(),
                    DefaultTextColor = new Color(64, 64, 64).ToArgb(),
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    GridHeaderTextColorEnabled = true,
                    GridHeaderTextColor = new Color(170, 170, 170).ToArgb(), // Gray
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Circle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(255, 23, 23, 104).ToArgb(),
                }
            };

            // Id 2, pro: a black background with white text, plus grid lines and a separate
            // weekend text colour.
            var defaultNight = new ThemeModel
            {
                Id = 2,
                RequirePro = true,
                TitleStringId = Resource.String.themes_default_night,
                ImageDrawableId = Resource.Drawable.theme_default_night_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = Color.Black.ToArgb(),
                    DefaultTextColor = new Color(255, 255, 255).ToArgb(),
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    GridLinesEnabled = true,
                    GridLinesColor = new Color(255, 255, 234, 192).ToArgb(),
                    GridHeaderTextColorEnabled = true,
                    GridHeaderTextColor = new Color(170, 170, 170).ToArgb(), // Gray
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Circle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(23, 239, 255, 104).ToArgb(),
                    WeekendDaysTextColorEnabled = true,
                    WeekendDaysTextColor = new Color(254, 132, 132).ToArgb(), // Pink
                }
            };

            // Id 3, free: an opaque background, a separate grid header background and its own
            // weekend text colour.
            var light = new ThemeModel
            {
                Id = 3,
                RequirePro = false,
                TitleStringId = Resource.String.themes_light,
                ImageDrawableId = Resource.Drawable.theme_light_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = new Color(42, 115, 158, 255).ToArgb(),
                    DefaultTextColor = new Color(255, 255, 255).ToArgb(),
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    GridHeaderBackgroundColorEnabled = true,
                    GridHeaderBackgroundColor = new Color(13, 77, 103).ToArgb(),
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Circle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(30, 61, 74, 229).ToArgb(),
                    WeekendDaysTextColorEnabled = true,
                    WeekendDaysTextColor = new Color(249, 213, 213).ToArgb(),
                }
            };

            // Id 4, free: the colours swap for the current day. Its circle uses the default text
            // colour (232, 217, 198), and its text uses the background colour (163, 131, 120).
            // Events are shown as dots.
            var dark = new ThemeModel
            {
                Id = 4,
                RequirePro = false,
                TitleStringId = Resource.String.themes_dark,
                ImageDrawableId = Resource.Drawable.theme_dark_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = new Color(163, 131, 120, 255).ToArgb(),
                    DefaultTextColor = new Color(232, 217, 198).ToArgb(),
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Circle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(232, 217, 198, 229).ToArgb(),
                    CurrentDayTextColorEnabled = true,
                    CurrentDayTextColor = new Color(163, 131, 120).ToArgb(),
                    WeekendDaysBackgroundColorEnabled = true,
                    WeekendDaysBackgroundColor = new Color(255, 211, 104, 47).ToArgb(),
                    WeekendDaysTextColorEnabled = true,
                    WeekendDaysTextColor = new Color(255, 239, 141).ToArgb(),
                    EventsIndicator = Calendar.Enums.EventsIndicatorTypes.Dots
                }
            };

            // Id 5, pro: sets header, grid line, grid header, weekend and weekday colours, with
            // dots for events.
            var brown = new ThemeModel
            {
                Id = 5,
                RequirePro = true,
                TitleStringId = Resource.String.themes_brown,
                ImageDrawableId = Resource.Drawable.theme_brown_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = new Color(86, 226, 117, 255).ToArgb(), // Green
                    DefaultTextColor = new Color(106, 59, 14).ToArgb(), // Brown
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    HeaderBackgroundColorEnabled = true,
                    HeaderBackgroundColor = new Color(128, 225, 255, 255).ToArgb(),
                    HeaderTextColorEnabled = true,
                    HeaderTextColor = new Color(255, 255, 255).ToArgb(),
                    GridLinesEnabled = true,
                    GridLinesColor = new Color(139, 105, 72, 214).ToArgb(), // Light brown
                    GridHeaderBackgroundColorEnabled = true,
                    GridHeaderBackgroundColor = new Color(2, 81, 0, 255).ToArgb(), // Green
                    GridHeaderTextColorEnabled = true,
                    GridHeaderTextColor = new Color(161, 255, 157).ToArgb(), // Light green
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Circle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(255, 240, 23, 255).ToArgb(),
                    WeekendDaysBackgroundColorEnabled = true,
                    WeekendDaysBackgroundColor = new Color(4, 183, 17, 255).ToArgb(),
                    WeekDaysBackgroundColorEnabled = true,
                    WeekDaysBackgroundColor = new Color(3, 207, 39, 255).ToArgb(),
                    EventsIndicator = Calendar.Enums.EventsIndicatorTypes.Dots
                }
            };

            // Id 6, free: a rectangle rather than a circle marks the current day. The grid header
            // and weekend cells reuse the widget background (141, 97, 97) and the default text
            // colour (123, 4, 4).
            var red = new ThemeModel
            {
                Id = 6,
                RequirePro = false,
                TitleStringId = Resource.String.themes_red,
                ImageDrawableId = Resource.Drawable.theme_red_image,
                WidgetTheme = new WidgetTheme()
                {
                    BackgroundColorEnabled = true,
                    BackgroundColor = new Color(141, 97, 97, 255).ToArgb(), // Red
                    DefaultTextColor = new Color(123, 4, 4).ToArgb(), // Dark red
                },
                CalendarComponentTheme = new Calendar.CalendarComponentTheme()
                {
                    HeaderBackgroundColorEnabled = true,
                    HeaderBackgroundColor = new Color(179, 0, 0, 255).ToArgb(), // Red
                    HeaderTextColorEnabled = true,
                    HeaderTextColor = new Color(90, 12, 12).ToArgb(), // Dark red
                    GridHeaderBackgroundColorEnabled = true,
                    GridHeaderBackgroundColor = new Color(141, 97, 97, 255).ToArgb(), // Red
                    GridHeaderTextColorEnabled = true,
                    GridHeaderTextColor = new Color(123, 4, 4).ToArgb(), // Dark red
                    CurrentDayIndicator = Calendar.Enums.CurrentDayIndicatorTypes.Rectangle,
                    CurrentDayBackgroundColorEnabled = true,
                    CurrentDayBackgroundColor = new Color(255, 23, 23, 174).ToArgb(),
                    CurrentDayTextColorEnabled = true,
                    CurrentDayTextColor = new Color(255, 255, 255).ToArgb(),
                    WeekendDaysBackgroundColorEnabled = true,
                    WeekendDaysBackgroundColor = new Color(141, 97, 97, 255).ToArgb(),
                    WeekendDaysTextColorEnabled = true,
                    WeekendDaysTextColor = new Color(123, 4, 4).ToArgb(), // Dark red
                    WeekDaysBackgroundColorEnabled = true,
                    WeekDaysBackgroundColor = new Color(237, 210, 210, 255).ToArgb(),
                    WeekDaysTextColorEnabled = true,
                    WeekDaysTextColor = new Color(206, 83, 83).ToArgb(), // Dark red
                    EventsIndicator = Calendar.Enums.EventsIndicatorTypes.Dots
                }
            };

            // Array order is the display order in the picker and differs from Id order: 1, 6, 5,
            // 2, 3, 4. Reordering here moves cells in the grid but doesn't change which theme an
            // Id applies.
            return new[]
            {
                defaultDark,
                red,
                brown,
                defaultNight,
                light,
                dark
            };
        }
    }

    /// <summary>
    /// The widget-wide style: a background colour, whether that background is drawn, and a default
    /// text colour. ApplyTo copies these onto a configuration's style.
    /// </summary>
    public class WidgetTheme : Widget.IWidgetStyle
    {
        public bool BackgroundColorEnabled { get; set; } = true;
        
        /// <summary>
        /// The default is black with alpha 68 of 255, about 27 percent opaque, and every entry in
        /// GetList overrides it.
        /// </summary>
        public int BackgroundColor { get; set; } = new Color(0, 0, 0, 68).ToArgb();
        public int DefaultTextColor { get; set; } = new Color(255, 255, 255, 255).ToArgb();

        /// <summary>
        /// Copies all three values, then reworks the background alpha from transparencyPercentage.
        /// ThemesActivity passes its slider value here, from 0 to 100.
        /// </summary>
        public void ApplyTo(Widget.IWidgetStyle configuration, int transparencyPercentage)
        {
            // The transparency step below reads this colour back from the configuration, so this
            // assignment has to come first.
            configuration.BackgroundColor = BackgroundColor;
            configuration.BackgroundColorEnabled = BackgroundColorEnabled;

            configuration.DefaultTextColor = DefaultTextColor;
            // The slider value sets transparency. For example, at 30 percent a white background
            // becomes 70 percent opaque.
            configuration.BackgroundColor = configuration.BackgroundColor.ToColor()
                .SetTransparency(transparencyPercentage).ToArgb();
        }
    }
}
