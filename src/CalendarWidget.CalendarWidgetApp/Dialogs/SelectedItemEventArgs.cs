/*
 * Event data holding the item a single-choice dialog confirmed, fixed at construction.
 */
namespace CalendarWidget.CalendarWidgetApp.Dialogs
{
    public class SelectedItemEventArgs<T>
    {
        public T SelectedItem { get; }

        public SelectedItemEventArgs(T selectedItem)
        {
            SelectedItem = selectedItem;
        }
    }
}
