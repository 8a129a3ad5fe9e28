/*
 * Lets the user pick a theme and a background transparency for one widget, then writes both into
 * that widget's configuration. OnCreate reads the widget id, wires up the buttons and slider, and
 * fills the grid; tapping a theme selects it and enables Apply. Apply copies the chosen theme's
 * parts into WidgetConfiguration, logs the change, asks the widget to refresh and closes the
 * screen. Cancel only closes it.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Widget;

namespace CalendarWidget.CalendarWidgetApp.Themes
{
    [Activity(Exported = true, Name = "com.belmevo.calendarwidgetapp.ThemesActivity")]
    internal sealed class ThemesActivity : BaseAppCompatActivity<ThemesActivity>
    {
        /// <summary>
        /// Set once in OnCreate, and every later step addresses this widget.
        /// </summary>
        private int _appWidgetId;

        /// <summary>
        /// The adapter holds this same array, so selection flags set through the adapter are
        /// visible here too.
        /// </summary>
        private ThemeSelectorModel[] _themes;
        private ThemeSelectorAdapter _themeSelectorAdapter;

        private View CancelButton { get; set; }
        private View ApplyThemeButton { get; set; }
        private GridLayout ThemesContainer { get; set; }
        private SeekBar ThemeTransparency { get; set; }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Title = Resources.GetString(Resource.String.widget_selection_themes_btn_prefix);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.themes_view);

            InitializeComponents();

            // A missing intent or a missing extra gives InvalidAppwidgetId, so both cases close the
            // screen.
            _appWidgetId = Intent?.GetIntExtra(
                Intents.IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;
            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }

            SetupComponents();
            // Runs after SetupComponents, so Apply is already disabled when the grid fills.
            await LoadThemes();

            Logger.LogInfo($"Created {nameof(ThemesActivity)} for widget {_appWidgetId}");
        }

        private void InitializeComponents()
        {
            ThemesContainer = FindViewById<GridLayout>(Resource.Id.themes_container);
            CancelButton = FindViewById(Resource.Id.cancel_btn);
            ApplyThemeButton = FindViewById(Resource.Id.apply_theme_btn);
            ThemeTransparency = FindViewById<SeekBar>(Resource.Id.theme_transparency);
        }

        private void SetupComponents()
        {
            CancelButton.Click += (_, _) => Cancel_Click();
            ApplyThemeButton.Click += (_, _) => ApplyTheme_Click();
            // Stays disabled until a theme is tapped. ApplyTheme_Click also returns early when
            // nothing is selected.
            ApplyThemeButton.Enabled = false;
            ThemeTransparency.Min = 0;
            ThemeTransparency.Max = 100;
            // The slider is a transparency percentage that starts at 30. Its value goes unchanged
            // to the widget and calendar ApplyTo calls.
            ThemeTransparency.Progress = 30;
        }

        private async Task LoadThemes()
        {
            var shouldShowPro = await PaidVersionEnabler.ShouldShowProFeatures();

            // Pro themes are dropped unless pro features should be shown. A pro theme that is kept
            // but not yet enabled stays visible and is locked by the adapter. The single | gives
            // the same result as || here.
            _themes = ThemesList.Themes
                .Select(t => new ThemeSelectorModel()
                {
                    Id = t.Id,
                    Title = Resources.GetString(t.TitleStringId),
                    RequirePro = t.RequirePro,
                    ImageDrawableId = t.ImageDrawableId
                })
                .Where(t => !t.RequirePro | shouldShowPro)
                .ToArray();

            var themeSelectorGrid = FindViewById<GridView>(Resource.Id.theme_selector_grid);
            themeSelectorGrid.Adapter = _themeSelectorAdapter = new ThemeSelectorAdapter(this, _themes);
            themeSelectorGrid.ItemClick += GridView_ItemClick;
        }

        private void GridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Locked cells report as disabled, so this handler is reached only for themes the user
            // may pick.
            _themeSelectorAdapter.SelectElement(e.Position);
            ApplyThemeButton.Enabled = true;
        }

        private void Cancel_Click() => Finish();

        private void ApplyTheme_Click()
        {
            var selectedTheme = _themeSelectorAdapter.GetSelectedTheme();
            if (selectedTheme is null)
            {
                return;
            }

            // The id comes from a model built from ThemesList, so the lookup in ApplyTheme finds
            // it.
            ApplyTheme(selectedTheme.Id, ThemeTransparency.Progress);

            UsageLogger.AddConfigurationAction("Change", "Theme", selectedTheme.Id.ToString());

            UpdateWidget();

            Finish();
        }

        private void ApplyTheme(int themeId, int transparencyPercentage)
        {
            var selectedTheme = ThemesList.Themes.First(t => t.Id == themeId);
            // A WidgetConfiguration for this widget id receives the theme, and each ApplyTo writes
            // into one of its parts.
            var configuration = new WidgetConfiguration(_appWidgetId);

            selectedTheme.WidgetTheme.ApplyTo(configuration.WidgetStyle, transparencyPercentage);
            selectedTheme.CalendarComponentTheme.ApplyTo(configuration.CalendarComponent, transparencyPercentage);
            // The agenda part takes no transparency value; only the widget and calendar parts get
            // the slider's value.
            selectedTheme.AgendaComponentTheme.ApplyTo(configuration.AgendaComponent);
        }

        private void UpdateWidget()
        {
            // The empty bundle changes no option, because new options are merged into the existing
            // ones. The call's effect is the options-changed broadcast sent to the widget's
            // provider, and a null manager skips it.
            var options = new Bundle();
            AppWidgetManager.GetInstance(this)?.UpdateAppWidgetOptions(
                _appWidgetId, options);
        }
    }
}
