/*
 * Lets the user restyle one home-screen widget instance. The widget id comes from the launching
 * intent and is used to load a WidgetConfiguration. Its style section, calendar component and
 * agenda component objects become the state that every handler reads and writes. OnCreate binds
 * views and builds the two single-choice dialogs. SetupComponents then copies stored values into
 * the controls, attaches listeners and hides rows for components the widget type lacks. Each user
 * change follows one path: write the value into the configuration object, repaint the matching
 * preview or description, then call UpdateWidget to signal the platform's widget manager.
 */
using Android.Appwidget;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.Attributes;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Dialogs;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Utils;
using Java.Lang;
using SyviZo.Android.ColorPicker;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalendarWidget.CalendarWidgetApp.Widget
{
    /// <summary>
    /// Exported lets components of other apps, such as the widget host, start this activity. Name
    /// pins the Java class name to the package constant plus the class name, so intents can target
    /// a predictable component name.
    /// </summary>
    [Android.App.Activity(
        Name = CalendarWidget.ApplicationManager.ApplicationConstants.PackageName + "." + nameof(WidgetStyleConfigurationActivity),
        Exported = true)]
    class WidgetStyleConfigurationActivity : BaseAppCompatActivity<WidgetStyleConfigurationActivity>
    {
        /// <summary>
        /// Holds two rows, inherit-text-color and grid lines, each given as container, checkbox and
        /// info image ids. OnCreate hands this array to PaidVersionEnabler.SetRequireProVersion
        /// only after SetupComponents has attached listeners to those same checkboxes. The
        /// container and checkbox ids here must match the ones bound in InitializeComponents.
        /// </summary>
        private readonly PaidVersionEnabler.RequirePaidVersionComponentModel[] _requireProComponents = new PaidVersionEnabler.RequirePaidVersionComponentModel[]
        {
            new PaidVersionEnabler.RequirePaidVersionComponentModel(Resource.Id.widgetStyleConfigurationCalendarInheritTextColorContainer, Resource.Id.widgetStyleConfigurationCalendarInheritTextColorCheckbox, Resource.Id.widgetStyleConfigurationCalendarInheritTextColorInfoImageView),
            new PaidVersionEnabler.RequirePaidVersionComponentModel(Resource.Id.widgetStyleConfigurationGridLinesContainer, Resource.Id.widgetStyleConfigurationGridLinesCheckBox, Resource.Id.widgetStyleConfigurationGridLinesInfoImageView)
        };
        /// <summary>
        /// Set once in OnCreate from the intent extra. UpdateWidget targets this id. Handlers are
        /// only attached after the invalid-id check has passed, so they always see a real id.
        /// </summary>
        private int _appWidgetId;
        /// <summary>
        /// Loaded for _appWidgetId. The next three fields are taken from it once in OnCreate, and
        /// every handler mutates those objects directly rather than reading the configuration
        /// again.
        /// </summary>
        private WidgetConfiguration _appWidgetConfiguration;
        private WidgetStyleConfiguration _appWidgetStyle;
        /// <summary>
        /// Holds every calendar-only flag, color and indicator choice. It is only written through
        /// handlers attached when the widget type has a calendar.
        /// </summary>
        private CalendarComponentConfiguration _calendarComponentConfiguration;
        /// <summary>
        /// Only read and written when the widget type has an agenda; it backs the single
        /// inherit-text-color checkbox.
        /// </summary>
        private AgendaComponentConfiguration _agendaComponentConfiguration;
        /// <summary>
        /// Built once in OnCreate with the stored value preselected, then reused for every click on
        /// the events-indicator row.
        /// </summary>
        private SingleChoiceDialog<EventsIndicatorTypes> _eventsIndicatorDialog;
        /// <summary>
        /// Built like _eventsIndicatorDialog and reused the same way for the current-day indicator
        /// row.
        /// </summary>
        private SingleChoiceDialog<CurrentDayIndicatorTypes> _currentDayIndicatorDialog;

        /// <summary>
        /// Section views hidden as a whole when the widget lacks that component; SetupComponents
        /// also hides the individual rows inside them.
        /// </summary>
        private View CalendarStyleSection { get; set; }
        private View AgendaStyleSection { get; set; }

        /// <summary>
        /// Widget-wide controls, wired for every widget type, unlike the calendar and agenda rows
        /// below.
        /// </summary>
        private CheckBox WidgetBackgroundColorCheckBox { get; set; }
        private View WidgetBackgroundColorPreview { get; set; }
        /// <summary>
        /// The default text color has no enable checkbox, so this swatch is always painted and
        /// always clickable.
        /// </summary>
        private View DefaultTextColorPreview { get; set; }

        /// <summary>
        /// Each calendar setting comes as a container row that is hidden for non-calendar widgets,
        /// an enable checkbox, and a preview swatch whose background drawable is recolored by
        /// SetViewColor.
        /// </summary>
        private View HeaderBackgroundColorContainer { get; set; }
        private CheckBox HeaderBackgroundColorCheckBox { get; set; }
        private View HeaderBackgroundColorPreview { get; set; }
        private View HeaderTextColorContainer { get; set; }
        private CheckBox HeaderTextColorCheckBox { get; set; }
        private View HeaderTextColorPreview { get; set; }
        private View GridLinesContainer { get; set; }
        private CheckBox GridLinesCheckBox { get; set; }
        private View GridLinesColorPreview { get; set; }
        private View GridHeaderBackgroundColorContainer { get; set; }
        private CheckBox GridHeaderBackgroundColorCheckBox { get; set; }
        private View GridHeaderBackgroundColorPreview { get; set; }
        private View GridHeaderTextColorContainer { get; set; }
        private CheckBox GridHeaderTextColorCheckBox { get; set; }
        private View GridHeaderTextColorPreview { get; set; }

        private View CurrentDayBackgroundColorContainer { get; set; }
        private CheckBox CurrentDayBackgroundColorCheckBox { get; set; }
        private View CurrentDayBackgroundColorPreview { get; set; }
        /// <summary>
        /// Besides being hidden for non-calendar widgets, this row is shown or hidden by
        /// SetCurrentDayBackgroundColorPreview. It therefore only appears while a current-day
        /// background is enabled.
        /// </summary>
        private View CurrentDayIndicatorContainer { get; set; }
        /// <summary>
        /// Shows the localized title of the stored CurrentDayIndicator value, set from its
        /// TitleAttribute.
        /// </summary>
        private TextView CurrentDayIndicatorDescription { get; set; }
        private View CurrentDayTextColorContainer { get; set; }
        private CheckBox CurrentDayTextColorCheckBox { get; set; }
        private View CurrentDayTextColorPreview { get; set; }
        private View WeekendDaysBackgroundColorContainer { get; set; }
        private CheckBox WeekendDaysBackgroundColorCheckBox { get; set; }
        private View WeekendDaysBackgroundColorPreview { get; set; }
        private View WeekendDaysTextColorContainer { get; set; }
        private CheckBox WeekendDaysTextColorCheckBox { get; set; }
        private View WeekendDaysTextColorPreview { get; set; }
        private View WeekDaysBackgroundColorContainer { get; set; }
        private CheckBox WeekDaysBackgroundColorCheckBox { get; set; }
        private View WeekDaysBackgroundColorPreview { get; set; }
        private View WeekDaysTextColorContainer { get; set; }
        private CheckBox WeekDaysTextColorCheckBox { get; set; }
        private View WeekDaysTextColorPreview { get; set; }
        /// <summary>
        /// Clicking this row opens _eventsIndicatorDialog; the description below it names the
        /// stored choice.
        /// </summary>
        private View EventsIndicatorContainer { get; set; }
        private TextView EventsIndicatorDescription { get; set; }

        /// <summary>
        /// Only used for widgets with an agenda. Its container is also one of the paid rows listed
        /// in _requireProComponents.
        /// </summary>
        private View InheritTextColorFromCalendarContainer { get; set; }
        private CheckBox InheritTextColorFromCalendarCheckbox { get; set; }

        /// <summary>
        /// The method is async void because it awaits the paid-version setup at the end. Android
        /// does not wait for that call, so the activity is on screen with working listeners before
        /// it finishes, and the second log line marks its completion.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Title = Resources.GetString(Resource.String.widget_style_config_title);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.widget_config_style);

            // Views are bound before the id check, so even a launch that finishes at once inflates
            // the layout. SetupComponents later dereferences every property set here.
            InitializeComponents();

            // A missing intent or a missing extra both end up as the platform's invalid widget id.
            // Such a launch has no widget to style, so the activity closes straight away without
            // loading any configuration.
            _appWidgetId = Intent?.GetIntExtra(IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;
            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }

            // Everything below needs a valid id, because the configuration object is keyed by it.
            _appWidgetConfiguration = new WidgetConfiguration(_appWidgetId);
            _appWidgetStyle = _appWidgetConfiguration.WidgetStyle;
            _calendarComponentConfiguration = _appWidgetConfiguration.CalendarComponent;
            _agendaComponentConfiguration = _appWidgetConfiguration.AgendaComponent;

            Logger.LogInfo($"Creating Style Configuration activity for widget {_appWidgetId}");

            // Pairs each enum value with the localized string from its TitleAttribute, in enum
            // order. TitleResourceId is read without a check, so every EventsIndicatorTypes value
            // must carry that attribute. SetEventsIndicatorDescription repeats the same lookup, so
            // the row text and the dialog entries match.
            var eventsIndicatorTypes = Enums.GetEnumValues<EventsIndicatorTypes>().Select((EventsIndicatorTypes indicatorType) => (indicatorType, Resources.GetString(indicatorType.GetAttribute<TitleAttribute>().TitleResourceId))).ToArray();
            // The fourth argument preselects the currently stored indicator when the dialog opens.
            _eventsIndicatorDialog = new SingleChoiceDialog<EventsIndicatorTypes>(
                this,
                Resources.GetString(Resource.String.widget_config_events_indicator_dialog_title),
                eventsIndicatorTypes,
                _calendarComponentConfiguration.EventsIndicator);
            // The lambda ignores the sender and only passes the event args to the handler method.
            _eventsIndicatorDialog.PositiveEvent += (object sender, SelectedItemEventArgs<EventsIndicatorTypes> eventArgs) =>
            {
                EventsIndicatorDialog_PositiveEvent(eventArgs);
            };

            // Same pairing as for events indicators, so every CurrentDayIndicatorTypes value also
            // needs a TitleAttribute.
            var currentDayIndicatorTypes = Enums.GetEnumValues<CurrentDayIndicatorTypes>().Select((CurrentDayIndicatorTypes indicatorType) => (indicatorType, Resources.GetString(indicatorType.GetAttribute<TitleAttribute>().TitleResourceId))).ToArray();
            _currentDayIndicatorDialog = new SingleChoiceDialog<CurrentDayIndicatorTypes>(
                this,
                Resources.GetString(Resource.String.widget_config_calendar_current_day_indicator_dialog_title),
                currentDayIndicatorTypes,
                _calendarComponentConfiguration.CurrentDayIndicator);
            // Only the positive action is subscribed, so dismissing the dialog any other way
            // leaves the stored indicator unchanged.
            _currentDayIndicatorDialog.PositiveEvent += (object sender, SelectedItemEventArgs<CurrentDayIndicatorTypes> eventArgs) =>
            {
                CurrentDayIndicatorDialog_PositiveEvent(eventArgs);
            };

            // Runs after both dialogs exist, so they are ready before either indicator row can be
            // clicked.
            SetupComponents();
            // Runs last, once the rows in _requireProComponents already have their listeners and
            // stored states.
            await PaidVersionEnabler.SetRequireProVersion(this, _requireProComponents);

            Logger.LogInfo($"Created Style Configuration activity for widget {_appWidgetId}");
        }

        /// <summary>
        /// Binds every view property by id from the widget_config_style layout. FindViewById
        /// returns null for an id that is absent from the inflated layout. SetupComponents uses
        /// each of these properties without a check, so the layout and these ids must stay in step.
        /// </summary>
        private void InitializeComponents()
        {
            // The untyped FindViewById is enough for rows and swatches, which are only clicked,
            // hidden or recolored. Checkboxes and descriptions use the typed overload because the
            // code sets Checked and Text on them.
            CalendarStyleSection = FindViewById(Resource.Id.calendarStyleSection);
            AgendaStyleSection = FindViewById(Resource.Id.agendaStyleSection);

            WidgetBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationWidgetBackgroundColorCheckBox);
            WidgetBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationWidgetBackgroundColorPreview);
            DefaultTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationDefaultTextColorPreview);

            HeaderBackgroundColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarHeaderBackgroundColorContainer);
            HeaderBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarHeaderBackgroundColorCheckbox);
            HeaderBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarHeaderBackgroundColorPreview);
            HeaderTextColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarHeaderTextColorContainer);
            HeaderTextColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarHeaderTextColorCheckBox);
            HeaderTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarHeaderTextColorPreview);

            GridLinesContainer = FindViewById(Resource.Id.widgetStyleConfigurationGridLinesContainer);
            GridLinesCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationGridLinesCheckBox);
            GridLinesColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationGridLinesColorPreview);
            GridHeaderBackgroundColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationGridHeaderBackgroundColorContainer);
            GridHeaderBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationGridHeaderBackgroundColorCheckBox);
            GridHeaderBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationGridHeaderBackgroundColorPreview);
            GridHeaderTextColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationGridHeaderTextColorContainer);
            GridHeaderTextColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationGridHeaderTextColorCheckBox);
            GridHeaderTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationGridHeaderTextColorPreview);

            CurrentDayBackgroundColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarCurrentDayBackgroundColorContainer);
            CurrentDayBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarCurrentDayBackgroundColorCheckbox);
            CurrentDayBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarCurrentDayBackgroundColorPreview);
            CurrentDayIndicatorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarCurrentDayIndicatorContainer);
            CurrentDayIndicatorDescription = FindViewById<TextView>(Resource.Id.widgetStyleConfigurationCalendarCurrentDayIndicatorDescription);
            CurrentDayTextColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarCurrentDayTextColorContainer);
            CurrentDayTextColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarCurrentDayTextColorCheckbox);
            CurrentDayTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarCurrentDayTextColorPreview);
            WeekendDaysBackgroundColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysBackgroundColorContainer);
            WeekendDaysBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysBackgroundColorCheckbox);
            WeekendDaysBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysBackgroundColorPreview);
            WeekendDaysTextColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysTextColorContainer);
            WeekendDaysTextColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysTextColorCheckbox);
            WeekendDaysTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekendDaysTextColorPreview);
            WeekDaysBackgroundColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekDaysBackgroundColorContainer);
            WeekDaysBackgroundColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarWeekDaysBackgroundColorCheckbox);
            WeekDaysBackgroundColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekDaysBackgroundColorPreview);
            WeekDaysTextColorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekDaysTextColorContainer);
            WeekDaysTextColorCheckBox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarWeekDaysTextColorCheckBox);
            WeekDaysTextColorPreview = FindViewById(Resource.Id.widgetStyleConfigurationCalendarWeekDaysTextColorPreview);
            EventsIndicatorContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarEventsIndicatorContainer);
            EventsIndicatorDescription = FindViewById<TextView>(Resource.Id.widgetStyleConfigurationCalendarEventsIndicatorDescription);

            InheritTextColorFromCalendarContainer = FindViewById(Resource.Id.widgetStyleConfigurationCalendarInheritTextColorContainer);
            InheritTextColorFromCalendarCheckbox = FindViewById<CheckBox>(Resource.Id.widgetStyleConfigurationCalendarInheritTextColorCheckbox);
        }

        /// <summary>
        /// Copies stored values into the controls and attaches listeners, in three parts:
        /// widget-wide, calendar and agenda. Flags are copied into the checkboxes before their
        /// CheckedChange listeners are attached. As a result the initial sync fires no handler and
        /// sends no widget update.
        /// </summary>
        private void SetupComponents()
        {
            // Widget background
            
            WidgetBackgroundColorCheckBox.Checked = _appWidgetStyle.BackgroundColorEnabled;
            // Attached after Checked is set. Swapping these two statements would make a stored
            // true fire the handler during setup, which would write the same flag back and call
            // UpdateWidget.
            WidgetBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
            {
                WidgetBackgroundColorCheckBox_CheckedChange(eventArgs);
            };

            // Async lambda: the click returns to the UI loop while the usage log is awaited, and
            // the picker opens afterwards.
            WidgetBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
            {
                await WidgetBackgroundColorPreview_Click();
            };
            // Paints or hides the swatch from the stored flag and color before the user touches
            // anything.
            SetWidgetBackgroundColorPreview();

            DefaultTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
            {
                await DefaultTextColorPreview_Click();
            };
            // Always paints the default text swatch, since no flag gates it.
            SetDefaultTextColorPreview();

            // Calendar

            if (_appWidgetConfiguration.WidgetType.HasCalendar())
            {
                EventsIndicatorContainer.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await EventsIndicatorContainer_Click();
                };
                // Fills the row text from the stored enum value's title.
                SetEventsIndicatorDescription();

                // As with the widget background, the flag is applied before the listener is
                // attached, so no update is sent during setup.
                HeaderBackgroundColorCheckBox.Checked = _calendarComponentConfiguration.HeaderBackgroundColorEnabled;
                HeaderBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    HeaderBackgroundColorCheckBox_CheckedChange(eventArgs);
                };
                HeaderBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await HeaderBackgroundColorPreview_Click();
                };
                SetHeaderBackgroundColorPreview();

                HeaderTextColorCheckBox.Checked = _calendarComponentConfiguration.HeaderTextColorEnabled;
                HeaderTextColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    HeaderTextColorCheckBox_CheckedChange(eventArgs);
                };
                HeaderTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await HeaderTextColorPreview_Click();
                };
                SetHeaderTextColorPreview();

                GridLinesCheckBox.Checked = _calendarComponentConfiguration.GridLinesEnabled;
                GridLinesCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    GridLinesCheckBox_CheckedChange(eventArgs);
                };
                GridLinesColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await GridLinesColorPreview_Click();
                };
                SetGridLinesColorPreview();

                GridHeaderBackgroundColorCheckBox.Checked = _calendarComponentConfiguration.GridHeaderBackgroundColorEnabled;
                GridHeaderBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    GridHeaderBackgroundColorCheckBox_CheckedChange(eventArgs);
                };
                GridHeaderBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await GridHeaderBackgroundColorPreview_Click();
                };
                SetGridHeaderBackgroundColorPreview();

                GridHeaderTextColorCheckBox.Checked = _calendarComponentConfiguration.GridHeaderTextColorEnabled;
                GridHeaderTextColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    GridHeaderTextColorCheckBox_CheckedChange(eventArgs);
                };
                GridHeaderTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await GridHeaderTextColorPreview_Click();
                };
                SetGridHeaderTextColorPreview();

                CurrentDayBackgroundColorCheckBox.Checked = _calendarComponentConfiguration.CurrentDayBackgroundColorEnabled;
                CurrentDayBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    CurrentDayBackgroundColorCheckBox_CheckedChange(eventArgs);
                };
                CurrentDayBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await CurrentDayBackgroundColorPreview_Click();
                };
                // Besides the swatch, this sets the visibility of the indicator row configured
                // just below. That row therefore starts hidden whenever the current-day background
                // is off.
                SetCurrentDayBackgroundColorPreview();

                CurrentDayIndicatorContainer.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await CurrentDayIndicatorContainer_Click();
                };
                // The description is filled even when the row starts hidden, so it is correct if
                // the row appears later.
                SetCurrentDayIndicatorDescription();

                CurrentDayTextColorCheckBox.Checked = _calendarComponentConfiguration.CurrentDayTextColorEnabled;
                CurrentDayTextColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    CurrentDayTextColorCheckBox_CheckedChange(eventArgs);
                };
                CurrentDayTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await CurrentDayTextColorPreview_Click();
                };
                SetCurrentDayTextColorPreview();

                WeekendDaysBackgroundColorCheckBox.Checked = _calendarComponentConfiguration.WeekendDaysBackgroundColorEnabled;
                WeekendDaysBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    WeekendDaysBackgroundColorCheckBox_CheckedChange(eventArgs);
                };
                WeekendDaysBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await WeekendDaysBackgroundColorPreview_Click();
                };
                SetWeekendDaysBackgroundColorPreview();

                WeekendDaysTextColorCheckBox.Checked = _calendarComponentConfiguration.WeekendDaysTextColorEnabled;
                WeekendDaysTextColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    WeekendDaysTextColorCheckBox_CheckedChange(eventArgs);
                };
                WeekendDaysTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await WeekendDaysTextColorPreview_Click();
                };
                SetWeekendDaysTextColorPreview();

                WeekDaysBackgroundColorCheckBox.Checked = _calendarComponentConfiguration.WeekDaysBackgroundColorEnabled;
                WeekDaysBackgroundColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    WeekDaysBackgroundColorCheckBox_CheckedChange(eventArgs);
                };
                WeekDaysBackgroundColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await WeekDaysBackgroundColorPreview_Click();
                };
                SetWeekDaysBackgroundColorPreview();

                WeekDaysTextColorCheckBox.Checked = _calendarComponentConfiguration.WeekDaysTextColorEnabled;
                WeekDaysTextColorCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    WeekDaysTextColorCheckBox_CheckedChange(eventArgs);
                };
                WeekDaysTextColorPreview.Click += async (object sender, System.EventArgs eventArgs) =>
                {
                    await WeekDaysTextColorPreview_Click();
                };
                SetWeekDaysTextColorPreview();
            }
            else
            {
                // With no calendar, every calendar row and the section itself are set to Gone and
                // take no space. The calendar configuration object is never changed by this
                // activity for such widgets.
                EventsIndicatorContainer.Visibility = ViewStates.Gone;

                CalendarStyleSection.Visibility = ViewStates.Gone;
                HeaderBackgroundColorContainer.Visibility = ViewStates.Gone;
                HeaderTextColorContainer.Visibility = ViewStates.Gone;
                GridLinesContainer.Visibility = ViewStates.Gone;
                GridHeaderBackgroundColorContainer.Visibility = ViewStates.Gone;
                GridHeaderTextColorContainer.Visibility = ViewStates.Gone;
                CurrentDayBackgroundColorContainer.Visibility = ViewStates.Gone;
                CurrentDayIndicatorContainer.Visibility = ViewStates.Gone;
                CurrentDayTextColorContainer.Visibility = ViewStates.Gone;
                WeekendDaysBackgroundColorContainer.Visibility = ViewStates.Gone;
                WeekendDaysTextColorContainer.Visibility = ViewStates.Gone;
                WeekDaysBackgroundColorContainer.Visibility = ViewStates.Gone;
                WeekDaysTextColorContainer.Visibility = ViewStates.Gone;
            }

            // Agenda

            if (_appWidgetConfiguration.WidgetType.HasAgenda())
            {
                // Inherit text color from calendar
                InheritTextColorFromCalendarCheckbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
                {
                    InheritTextColorFromCalendarCheckbox_CheckedChange(eventArgs);
                };
                // Unlike the other checkboxes, the listener here is attached before Checked is
                // set. If the stored value differs from the box's state in the layout, this
                // assignment fires the handler. The handler writes the same value back and calls
                // UpdateWidget once during setup. If the states already match, no event fires.
                InheritTextColorFromCalendarCheckbox.Checked = _agendaComponentConfiguration.InheritTextColorFromCalendar;
            }
            else
            {
                // Without an agenda, the section and its only row are hidden, and the checkbox
                // gets no listener.
                AgendaStyleSection.Visibility = ViewStates.Gone;
                InheritTextColorFromCalendarContainer.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Builds a custom-type picker that opens on initialColor, a packed ARGB int; for example,
        /// 0x80FF0000 opens on half-transparent red. Custom entry is always allowed. Callers pass
        /// showAlpha false for text colors, so those pickers have no alpha slider. Background and
        /// grid-line colors keep the alpha slider.
        /// </summary>
        private static ColorPickerDialog BuildColorPicker(int initialColor, bool showAlpha = true)
        {
            return ColorPickerDialog.NewBuilder()
                .SetColor(initialColor)
                .SetAllowCustom(true)
                .SetDialogType(ColorPickerDialog.TypeCustom)
                .SetShowAlphaSlider(showAlpha)
                .Create();
        }

        /// <summary>
        /// Shows the picker as a fragment dialog. Every caller first awaits the usage log, so the
        /// activity may have been torn down in the meantime. The destroyed-manager check turns that
        /// case into a logged return instead of a fragment transaction on a dead manager.
        /// </summary>
        private void ShowColorPicker(ColorPickerDialog dialog, string tag)
        {
            try
            {
                if (SupportFragmentManager.IsDestroyed)
                {
                    Logger.LogError("SupportFragmentManager is destroyed");
                    return;
                }

                // The fragment tag is the text of the hash of the calling handler's name. Each
                // color row therefore has its own tag string, while every picker opened from the
                // same row shares one.
                dialog.Show(SupportFragmentManager, tag.GetHashCode().ToString());
            }
            catch (Java.Lang.Exception ex)
            {
                Logger.LogError("Cannot show color picker.", ex);
            }
        }

        #region Widget

        /// <summary>
        /// Every enable checkbox follows this pattern: store the new flag, refresh the swatch so it
        /// matches, then signal the widget. For example, unticking sets BackgroundColorEnabled to
        /// false, and the swatch's visibility then follows that false without any color being
        /// painted.
        /// </summary>
        private void WidgetBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _appWidgetStyle.BackgroundColorEnabled = e.IsChecked;

            SetWidgetBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Logs the user action and awaits it, then builds a picker seeded with the stored
        /// background color, with the alpha slider on by default. A new dialog is built on every
        /// click, and the listener is attached to that instance only.
        /// </summary>
        private async Task WidgetBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WidgetBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_appWidgetStyle.BackgroundColor);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                WidgetBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(WidgetBackgroundColorPreview_Click));
        }

        /// <summary>
        /// Stores e.Color first, so the preview refresh and the widget update that follow both read
        /// the new value.
        /// </summary>
        private void WidgetBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _appWidgetStyle.BackgroundColor = e.Color;

            SetWidgetBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Visibility tracks the flag, and the color is applied only when the flag is on. A
        /// disabled swatch keeps its last color until it is enabled again and repainted here.
        /// </summary>
        private void SetWidgetBackgroundColorPreview()
        {
            WidgetBackgroundColorPreview.Visibility = _appWidgetStyle.BackgroundColorEnabled.ToVisibility();

            if (_appWidgetStyle.BackgroundColorEnabled)
                SetViewColor(WidgetBackgroundColorPreview, _appWidgetConfiguration.WidgetStyle.BackgroundColor);
        }

        /// <summary>
        /// Same flow as the background picker, but with showAlpha false, so the default text color
        /// is picked without an alpha slider.
        /// </summary>
        private async Task DefaultTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(DefaultTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_appWidgetStyle.DefaultTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                DefaultTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(DefaultTextColorPreview_Click));
        }

        /// <summary>
        /// Stores the color, repaints the always-visible swatch, then signals the widget.
        /// </summary>
        private void DefaultTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _appWidgetStyle.DefaultTextColor = e.Color;

            SetDefaultTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// No flag gates this color, so the swatch is repainted on every call.
        /// </summary>
        private void SetDefaultTextColorPreview()
        {
            SetViewColor(DefaultTextColorPreview, _appWidgetConfiguration.WidgetStyle.DefaultTextColor);
        }

        #endregion

        #region Calendar

        /// <summary>
        /// Reuses the dialog built in OnCreate, unlike the color pickers, which are rebuilt on each
        /// click. The usage log is awaited before the dialog is shown.
        /// </summary>
        private async Task EventsIndicatorContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(EventsIndicatorContainer_Click));
            _eventsIndicatorDialog.Show();
        }

        /// <summary>
        /// The selection is stored first, so the description refresh and the widget update both see
        /// the new indicator type.
        /// </summary>
        private void EventsIndicatorDialog_PositiveEvent(SelectedItemEventArgs<EventsIndicatorTypes> e)
        {
            _calendarComponentConfiguration.EventsIndicator = e.SelectedItem;

            SetEventsIndicatorDescription();
            UpdateWidget();
        }

        /// <summary>
        /// Looks up the TitleAttribute of the stored value and shows its localized string in the
        /// row.
        /// </summary>
        private void SetEventsIndicatorDescription()
        {
            var type = _calendarComponentConfiguration.EventsIndicator;
            var typeDescription = Resources.GetString(type.GetAttribute<TitleAttribute>().TitleResourceId);
            EventsIndicatorDescription.Text = typeDescription;
        }

        #region General colors

        /// <summary>
        /// Header flags and colors live in the calendar component configuration, not in the
        /// widget-wide style object.
        /// </summary>
        private void HeaderBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.HeaderBackgroundColorEnabled = e.IsChecked;

            SetHeaderBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The header background picker passes true explicitly, so it keeps the alpha slider.
        /// </summary>
        private async Task HeaderBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(HeaderBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.HeaderBackgroundColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                HeaderBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(HeaderBackgroundColorPreview_Click));
        }

        /// <summary>
        /// Stores the picked header background color, then repaints and signals in the shared
        /// order.
        /// </summary>
        private void HeaderBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.HeaderBackgroundColor = e.Color;

            SetHeaderBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The color is painted only while the header background is enabled; otherwise only the
        /// visibility changes.
        /// </summary>
        private void SetHeaderBackgroundColorPreview()
        {
            HeaderBackgroundColorPreview.Visibility = _calendarComponentConfiguration.HeaderBackgroundColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.HeaderBackgroundColorEnabled)
                SetViewColor(HeaderBackgroundColorPreview, _calendarComponentConfiguration.HeaderBackgroundColor);
        }

        /// <summary>
        /// Same checkbox pattern, writing HeaderTextColorEnabled in the calendar configuration.
        /// </summary>
        private void HeaderTextColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.HeaderTextColorEnabled = e.IsChecked;

            SetHeaderTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The header text picker hides the alpha slider, like the other text-color pickers.
        /// </summary>
        private async Task HeaderTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(HeaderTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.HeaderTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                HeaderTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(HeaderTextColorPreview_Click));
        }

        private void HeaderTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.HeaderTextColor = e.Color;

            SetHeaderTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Repaints the header text swatch only when its flag is on.
        /// </summary>
        private void SetHeaderTextColorPreview()
        {
            HeaderTextColorPreview.Visibility = _calendarComponentConfiguration.HeaderTextColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.HeaderTextColorEnabled)
                SetViewColor(HeaderTextColorPreview, _calendarComponentConfiguration.HeaderTextColor);
        }

        /// <summary>
        /// Grid lines is one of the paid rows in _requireProComponents. This handler does no
        /// paid-version check itself and stores whatever the checkbox reports.
        /// </summary>
        private void GridLinesCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.GridLinesEnabled = e.IsChecked;

            SetGridLinesColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Grid lines keep the alpha slider, like the background colors.
        /// </summary>
        private async Task GridLinesColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(GridLinesColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.GridLinesColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                GridLinesColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(GridLinesColorPreview_Click));
        }

        /// <summary>
        /// Stores the grid line color, then repaints and signals the widget.
        /// </summary>
        private void GridLinesColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.GridLinesColor = e.Color;

            SetGridLinesColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The grid line swatch is painted only while grid lines are enabled.
        /// </summary>
        private void SetGridLinesColorPreview()
        {
            GridLinesColorPreview.Visibility = _calendarComponentConfiguration.GridLinesEnabled.ToVisibility();

            if (_calendarComponentConfiguration.GridLinesEnabled)
                SetViewColor(GridLinesColorPreview, _calendarComponentConfiguration.GridLinesColor);
        }

        /// <summary>
        /// Same checkbox pattern for the grid header background flag.
        /// </summary>
        private void GridHeaderBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.GridHeaderBackgroundColorEnabled = e.IsChecked;

            SetGridHeaderBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The grid header background picker keeps the alpha slider.
        /// </summary>
        private async Task GridHeaderBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(GridHeaderBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.GridHeaderBackgroundColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                GridHeaderBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(GridHeaderBackgroundColorPreview_Click));
        }

        private void GridHeaderBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.GridHeaderBackgroundColor = e.Color;

            SetGridHeaderBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the grid header background swatch only when enabled.
        /// </summary>
        private void SetGridHeaderBackgroundColorPreview()
        {
            GridHeaderBackgroundColorPreview.Visibility = _calendarComponentConfiguration.GridHeaderBackgroundColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.GridHeaderBackgroundColorEnabled)
                SetViewColor(GridHeaderBackgroundColorPreview, _calendarComponentConfiguration.GridHeaderBackgroundColor);
        }

        /// <summary>
        /// Same checkbox pattern for the grid header text flag.
        /// </summary>
        private void GridHeaderTextColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.GridHeaderTextColorEnabled = e.IsChecked;

            SetGridHeaderTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The grid header text picker has no alpha slider.
        /// </summary>
        private async Task GridHeaderTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(GridHeaderTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.GridHeaderTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                GridHeaderTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(GridHeaderTextColorPreview_Click));
        }

        private void GridHeaderTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.GridHeaderTextColor = e.Color;

            SetGridHeaderTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the grid header text swatch only when enabled.
        /// </summary>
        private void SetGridHeaderTextColorPreview()
        {
            GridHeaderTextColorPreview.Visibility = _calendarComponentConfiguration.GridHeaderTextColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.GridHeaderTextColorEnabled)
                SetViewColor(GridHeaderTextColorPreview, _calendarComponentConfiguration.GridHeaderTextColor);
        }

        #endregion

        #region Current day

        /// <summary>
        /// Toggling the current-day background also shows or hides the indicator row, through
        /// SetCurrentDayBackgroundColorPreview.
        /// </summary>
        private void CurrentDayBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.CurrentDayBackgroundColorEnabled = e.IsChecked;

            SetCurrentDayBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The current-day background picker keeps the alpha slider.
        /// </summary>
        private async Task CurrentDayBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(CurrentDayBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.CurrentDayBackgroundColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                CurrentDayBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(CurrentDayBackgroundColorPreview_Click));
        }

        /// <summary>
        /// Stores the color, then refreshes the swatch, which also resets the indicator row's
        /// visibility to the unchanged flag.
        /// </summary>
        private void CurrentDayBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.CurrentDayBackgroundColor = e.Color;

            SetCurrentDayBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Drives two views from one flag: the swatch and the indicator row. When the flag is
        /// false, the indicator row disappears but the stored CurrentDayIndicator value is kept.
        /// The row comes back with its description when the flag is turned on again.
        /// </summary>
        private void SetCurrentDayBackgroundColorPreview()
        {
            CurrentDayBackgroundColorPreview.Visibility = _calendarComponentConfiguration.CurrentDayBackgroundColorEnabled.ToVisibility();
            CurrentDayIndicatorContainer.Visibility = _calendarComponentConfiguration.CurrentDayBackgroundColorEnabled.ToVisibility();


            if (_calendarComponentConfiguration.CurrentDayBackgroundColorEnabled)
                SetViewColor(CurrentDayBackgroundColorPreview, _calendarComponentConfiguration.CurrentDayBackgroundColor);
        }

        #region Current day indicator

        /// <summary>
        /// Logs the click, then reuses the dialog built in OnCreate.
        /// </summary>
        private async Task CurrentDayIndicatorContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(CurrentDayIndicatorContainer_Click));
            _currentDayIndicatorDialog.Show();
        }

        /// <summary>
        /// Stores the chosen indicator type before refreshing the row text and signalling the
        /// widget.
        /// </summary>
        private void CurrentDayIndicatorDialog_PositiveEvent(SelectedItemEventArgs<CurrentDayIndicatorTypes> e)
        {
            _calendarComponentConfiguration.CurrentDayIndicator = e.SelectedItem;

            SetCurrentDayIndicatorDescription();
            UpdateWidget();
        }

        /// <summary>
        /// Uses the same TitleAttribute lookup that built the dialog items, so row and dialog show
        /// the same wording.
        /// </summary>
        private void SetCurrentDayIndicatorDescription()
        {
            var type = _calendarComponentConfiguration.CurrentDayIndicator;
            var typeDescription = Resources.GetString(type.GetAttribute<TitleAttribute>().TitleResourceId);
            CurrentDayIndicatorDescription.Text = typeDescription;
        }

        #endregion

        /// <summary>
        /// Same checkbox pattern for the current-day text flag. Unlike the background flag, it does
        /// not affect the indicator row.
        /// </summary>
        private void CurrentDayTextColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.CurrentDayTextColorEnabled = e.IsChecked;

            SetCurrentDayTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The current-day text picker has no alpha slider.
        /// </summary>
        private async Task CurrentDayTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(CurrentDayTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.CurrentDayTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                CurrentDayTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(CurrentDayTextColorPreview_Click));
        }

        private void CurrentDayTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.CurrentDayTextColor = e.Color;

            SetCurrentDayTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the current-day text swatch only when enabled.
        /// </summary>
        private void SetCurrentDayTextColorPreview()
        {
            CurrentDayTextColorPreview.Visibility = _calendarComponentConfiguration.CurrentDayTextColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.CurrentDayTextColorEnabled)
                SetViewColor(CurrentDayTextColorPreview, _calendarComponentConfiguration.CurrentDayTextColor);
        }

        #endregion

        #region Weekend days

        /// <summary>
        /// Same checkbox pattern for the weekend background flag.
        /// </summary>
        private void WeekendDaysBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.WeekendDaysBackgroundColorEnabled = e.IsChecked;

            SetWeekendDaysBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The weekend background picker keeps the alpha slider.
        /// </summary>
        private async Task WeekendDaysBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WeekendDaysBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.WeekendDaysBackgroundColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                WeekendDaysBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(WeekendDaysBackgroundColorPreview_Click));
        }

        private void WeekendDaysBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.WeekendDaysBackgroundColor = e.Color;

            SetWeekendDaysBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the weekend background swatch only when enabled.
        /// </summary>
        private void SetWeekendDaysBackgroundColorPreview()
        {
            WeekendDaysBackgroundColorPreview.Visibility = _calendarComponentConfiguration.WeekendDaysBackgroundColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.WeekendDaysBackgroundColorEnabled)
                SetViewColor(WeekendDaysBackgroundColorPreview, _calendarComponentConfiguration.WeekendDaysBackgroundColor);
        }

        /// <summary>
        /// Same checkbox pattern for the weekend text flag.
        /// </summary>
        private void WeekendDaysTextColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.WeekendDaysTextColorEnabled = e.IsChecked;

            SetWeekendDaysTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The weekend text picker has no alpha slider.
        /// </summary>
        private async Task WeekendDaysTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WeekendDaysTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.WeekendDaysTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                WeekendDaysTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(WeekendDaysTextColorPreview_Click));
        }

        private void WeekendDaysTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.WeekendDaysTextColor = e.Color;

            SetWeekendDaysTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the weekend text swatch only when enabled.
        /// </summary>
        private void SetWeekendDaysTextColorPreview()
        {
            WeekendDaysTextColorPreview.Visibility = _calendarComponentConfiguration.WeekendDaysTextColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.WeekendDaysTextColorEnabled)
                SetViewColor(WeekendDaysTextColorPreview, _calendarComponentConfiguration.WeekendDaysTextColor);
        }

        #endregion

        #region Week days

        /// <summary>
        /// Same checkbox pattern for the weekday background flag.
        /// </summary>
        private void WeekDaysBackgroundColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.WeekDaysBackgroundColorEnabled = e.IsChecked;

            SetWeekDaysBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The weekday background picker keeps the alpha slider.
        /// </summary>
        private async Task WeekDaysBackgroundColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WeekDaysBackgroundColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.WeekDaysBackgroundColor, true);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                WeekDaysBackgroundColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(WeekDaysBackgroundColorPreview_Click));
        }

        private void WeekDaysBackgroundColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.WeekDaysBackgroundColor = e.Color;

            SetWeekDaysBackgroundColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the weekday background swatch only when enabled.
        /// </summary>
        private void SetWeekDaysBackgroundColorPreview()
        {
            WeekDaysBackgroundColorPreview.Visibility = _calendarComponentConfiguration.WeekDaysBackgroundColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.WeekDaysBackgroundColorEnabled)
                SetViewColor(WeekDaysBackgroundColorPreview, _calendarComponentConfiguration.WeekDaysBackgroundColor);
        }

        /// <summary>
        /// Same checkbox pattern for the weekday text flag.
        /// </summary>
        private void WeekDaysTextColorCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration.WeekDaysTextColorEnabled = e.IsChecked;

            SetWeekDaysTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// The weekday text picker has no alpha slider.
        /// </summary>
        private async Task WeekDaysTextColorPreview_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WeekDaysTextColorPreview_Click));

            var colorPicker = BuildColorPicker(_calendarComponentConfiguration.WeekDaysTextColor, false);
            colorPicker.ColorSelected += (object sender, ColorSelectedEventArgs eventArgs) =>
            {
                WeekDaysTextColorPickerDialog_ColorSelected(eventArgs);
            };
            ShowColorPicker(colorPicker, nameof(WeekDaysTextColorPreview_Click));
        }

        private void WeekDaysTextColorPickerDialog_ColorSelected(ColorSelectedEventArgs e)
        {
            _calendarComponentConfiguration.WeekDaysTextColor = e.Color;

            SetWeekDaysTextColorPreview();
            UpdateWidget();
        }

        /// <summary>
        /// Paints the weekday text swatch only when enabled.
        /// </summary>
        private void SetWeekDaysTextColorPreview()
        {
            WeekDaysTextColorPreview.Visibility = _calendarComponentConfiguration.WeekDaysTextColorEnabled.ToVisibility();

            if (_calendarComponentConfiguration.WeekDaysTextColorEnabled)
                SetViewColor(WeekDaysTextColorPreview, _calendarComponentConfiguration.WeekDaysTextColor);
        }

        #endregion

        #endregion

        #region Agenda

        #region Agenda events

        /// <summary>
        /// The only flag with no preview: it writes the agenda setting and signals the widget. It
        /// can also run once during setup, when assigning the stored value changes the box's state.
        /// </summary>
        private void InheritTextColorFromCalendarCheckbox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _agendaComponentConfiguration.InheritTextColorFromCalendar = e.IsChecked;
            UpdateWidget();
        }

        #endregion

        #endregion

        #region Other

        /// <summary>
        /// Recolors the view's background drawable in place. The cast requires each swatch's
        /// background to be a GradientDrawable taken from the layout. Any other drawable type
        /// throws InvalidCastException, and a view with no background yields null, which then fails
        /// on SetColor.
        /// </summary>
        private void SetViewColor(View view, int color)
        {
            var background = (GradientDrawable)view.Background;
            background.SetColor(color);
        }

        /// <summary>
        /// Every change handler ends here. It sends an empty options bundle for _appWidgetId
        /// through UpdateAppWidgetOptions, and the platform then notifies the widget's provider
        /// that the options changed. No style values travel in the bundle, so the redraw has to
        /// read them from the configuration objects the handlers wrote just before. A null manager
        /// makes the call do nothing.
        /// </summary>
        private void UpdateWidget()
        {
            var options = new Bundle();
            var appWidgetManager = AppWidgetManager.GetInstance(this);
            appWidgetManager?.UpdateAppWidgetOptions(_appWidgetId, options);
        }

        #endregion
    }
}
