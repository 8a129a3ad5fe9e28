/*
 * Shows an Android alert dialog of labelled choices and reports the confirmed value through
 * PositiveEvent. Each choice pairs a value with its label. The constructor maps the initial value
 * to a row index, tapping a row only moves SelectedIndex, and OK turns that index back into the
 * value and raises the event. Cancel closes the dialog without raising anything.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalendarWidget.CalendarWidgetApp.Dialogs
{
    public class SingleChoiceDialog<T>
    {
        /// <summary>
        /// This is kept across calls to Show, so a reopened dialog starts on the last tapped row,
        /// even one tapped before Cancel.
        /// </summary>
        public int SelectedIndex;

        private readonly (T, string)[] _availableChoices;
        private AlertDialog.Builder _dialogBuilder;
        private readonly Context _context;
        private readonly string _title;


        public SingleChoiceDialog(Context context, string title, (T, string)[] availableChoices, T selectedItem)
        {
            _context = context;
            _title = title;
            _availableChoices = availableChoices;
            SelectedIndex = GetIndexOfAvailableChoice(selectedItem);
        }

        public void Show()
        {
            _dialogBuilder = new AlertDialog.Builder(_context);
            _dialogBuilder.SetTitle(_title);
            // Back presses and outside taps cannot dismiss the dialog, so only its two buttons
            // close it.
            _dialogBuilder.SetCancelable(false);
            _dialogBuilder.SetSingleChoiceItems(this.GetTitles(), this.SelectedIndex, ChoiceDialogHandler);
            _dialogBuilder.SetNeutralButton(Resource.String.cancel, (o, args) => { });
            _dialogBuilder.SetPositiveButton(Resource.String.OK, ChoiceDialogPositiveHandler);
            _dialogBuilder.Show();
        }

        public string[] GetTitles() => _availableChoices.Select(v => v.Item2).ToArray();

        private int GetIndexOfAvailableChoice(T key)
        {
            // With no match, FirstOrDefault gives the default tuple and IndexOf then normally
            // returns -1. Max clamps that to 0, so the first choice is preselected.
            var index = Array.IndexOf(_availableChoices, _availableChoices.FirstOrDefault(d => EqualityComparer<T>.Default.Equals(d.Item1, key)));
            return Math.Max(index, 0);
        }

        private T GetSelectedItem()
        {
            // This needs a non-empty choice array, because with no choices the clamped index 0 is
            // out of range.
            return this._availableChoices[this.SelectedIndex].Item1;
        }

        void ChoiceDialogHandler(object sender, DialogClickEventArgs e)
        {
            SelectedIndex = e.Which;
        }
        
        public delegate void PositiveEventHandler(object sender, SelectedItemEventArgs<T> e);
        public event PositiveEventHandler PositiveEvent;
        
        
        void ChoiceDialogPositiveHandler(object sender, DialogClickEventArgs e)
        {
            this.PositiveEvent?.Invoke(this, new SelectedItemEventArgs<T>(this.GetSelectedItem()));
        }
    }
}
