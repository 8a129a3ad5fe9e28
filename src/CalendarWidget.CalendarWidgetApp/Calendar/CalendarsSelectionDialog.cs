/*
 * Shows the device calendars from ReadCalendars, sorted by display name, as a multi-choice list
 * and reports the chosen ids to the host. The host must implement INoticeDialogListener, which
 * OnAttach takes from the attaching context. The ids given to the constructor set the initial
 * checks; a null or empty set checks every calendar. On Save, all checked and none checked both
 * report null, and any other selection reports the checked ids in display-name order.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;

using CalendarWidget.CalendarWidgetApp.Widget;

using Java.Lang;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CalendarWidget.CalendarWidgetApp.Calendar
{
    public class CalendarItemModel
    {
        public long Id { get; set; }

        public string CalendarDisplayName { get; set; }

        public string AccountName { get; set; }
    }

    internal class CalendarsSelectionDialog : DialogFragment
    {
        private List<CalendarItemModel> _calendars;
        private string[] _calendarNames;
        private bool[] _selectedCalendars;
        /// <summary>
        /// Null when the constructor receives null; GetSelectedCalendars treats that the same as an
        /// empty list.
        /// </summary>
        private readonly List<long> _savedSelectedCalendars;
        private INoticeDialogListener _dialogListener;

        public CalendarsSelectionDialog(IEnumerable<long> selectedCalendars)
        {
            _savedSelectedCalendars = selectedCalendars?.ToList();
        }

        /// <summary>
        /// Calendars are read again each time the dialog is created. The calendar list, the name
        /// array and the selection array share indexes.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            base.OnCreateDialog(savedInstanceState);

            _calendars = Context.ReadCalendars()
                .OrderBy(c => c.CalendarDisplayName)
                .ToList();

            _calendarNames = GetCalendarNames();
            _selectedCalendars = GetSelectedCalendars();

            var builder = new AlertDialog.Builder(Context);
            builder.SetTitle(Resource.String.calendars_selection_title);

            builder.SetPositiveButton(Resource.String.save, SetPositiveButtonClickHandler);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            builder.SetMultiChoiceItems(_calendarNames, _selectedCalendars, CalendarSelectionChangesHandler);

            return builder.Create();
        }

        private string[] GetCalendarNames()
        {
            return _calendars
                .Select(c => c.CalendarDisplayName)
                .ToArray();
        }

        /// <summary>
        /// Example: with saved id 5 and calendars whose ids are 3, 5 and 9, the result is false,
        /// true, false.
        /// </summary>
        private bool[] GetSelectedCalendars()
        {
            if (_savedSelectedCalendars == null || !_savedSelectedCalendars.Any())
            {
                return _calendars
                    .Select(c => true)
                    .ToArray();
            }

            return _calendars
                .Select(c => _savedSelectedCalendars.Contains(c.Id))
                .ToArray();
        }

        private void CalendarSelectionChangesHandler(object sender, DialogMultiChoiceClickEventArgs e)
        {
            _selectedCalendars[e.Which] = e.IsChecked;
        }

        private void SetPositiveButtonClickHandler(object sender, DialogClickEventArgs e)
        {
            //=== if all or zero is selected, then return null (all calendars will be used) ===
            if (_selectedCalendars.All(c => c) || _selectedCalendars.All(c => !c))
			{
                _dialogListener.OnReturnValue(null);
                return;
            }

            // Example: with checks true, false, true, the ids of the first and third calendars are
            // reported.
            var selectedCalendarIds = new List<long>();
            for (var i = 0; i < _calendars.Count; i++)
            {
                var calendar = _calendars[i];
                var selected = _selectedCalendars[i];

                if (selected)
                {
                    selectedCalendarIds.Add(calendar.Id);
                }
            }

            _dialogListener.OnReturnValue(selectedCalendarIds);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            _dialogListener = (INoticeDialogListener)context;

            if (_dialogListener == null)
            {
                throw new ClassCastException(Activity + " must implement NoticeDialogListener");
            }
        }

        /// <summary>
        /// For widget id 42, the tag is "CalendarsSelectionDialog.42", giving each widget its own
        /// tag.
        /// </summary>
        public static string GetTag(int appWidgetId)
        {
            return $"{nameof(CalendarsSelectionDialog)}.{appWidgetId}";
        }

        /// <summary>
        /// A null value means no filter, so every calendar is used.
        /// </summary>
        public interface INoticeDialogListener
        {
            void OnReturnValue(IReadOnlyCollection<long> selectedCalendars);
        }
    }
}
