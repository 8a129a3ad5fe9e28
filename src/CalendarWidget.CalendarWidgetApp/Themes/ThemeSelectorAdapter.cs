/*
 * Feeds theme models to a grid, highlighting the chosen theme and locking pro themes while pro
 * features are off. Selection state lives in the IsSelected flags of the model array that the
 * caller shares. SelectElement changes those flags and GetSelectedTheme reads them back.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Utils;

namespace CalendarWidget.CalendarWidgetApp.Themes
{
    public class ThemeSelectorAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly ThemeSelectorModel[] _themes;

        public ThemeSelectorAdapter(Context context, ThemeSelectorModel[] themes)
        {
            _context = context;
            _themes = themes;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (_context.GetSystemService(Context.LayoutInflaterService) is not LayoutInflater
                layoutInflater)
            {
                // Without an inflater no cell can be built.
                return null;
            }

            var theme = _themes[position];

            // A recycled view may have shown another theme, so every part is set again.
            var view = convertView ?? layoutInflater.Inflate(Resource.Layout.theme_selector_grid_view, null);
            // Light gray marks the selected theme, and every other cell is reset to transparent.
            view.Background =
                new ColorDrawable(theme.IsSelected ? Color.LightGray : Color.Transparent); 

            var needsPro = NeedPro(position);

            var overlayForPro = view.FindViewById<TextView>(Resource.Id.bottum_ribbon_box);
            // The ribbon's visibility follows NeedPro, so it changes with the purchase state.
            overlayForPro.Visibility = needsPro.ToVisibility();

            var titleTextView = view.FindViewById<TextView>(Resource.Id.theme_title);
            titleTextView.Text = theme.Title;

            var imageView = view.FindViewById<ImageView>(Resource.Id.theme_image);
            imageView.SetImageResource(theme.ImageDrawableId);

            return view;
        }

        public void SelectElement(int position)
        {
            // Clearing the old flag first keeps at most one theme selected.
            var selectedTheme = _themes.FirstOrDefault(t => t.IsSelected);
            if (selectedTheme is not null)
            {
                selectedTheme.IsSelected = false;
            }

            var newSelection = _themes[position];
            newSelection.IsSelected = true;
            
            // Redraws the cells so the highlight moves to the new theme.
            NotifyDataSetChanged();
        }

        public override bool IsEnabled(int position)
        {
            // Locked pro themes report as disabled, so the grid doesn't treat them as clickable.
            return !NeedPro(position);
        }

        public override int Count => _themes.Length;

        /// <summary>
        /// Items aren't exposed through GetItem or GetItemId; callers use GetSelectedTheme instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public ThemeSelectorModel GetSelectedTheme()
        {
            // Returns null until the user picks a theme.
            return _themes.FirstOrDefault(t => t.IsSelected);
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        private bool NeedPro(int position)
        {
            // A pro theme is locked only while pro features are off. Once they are on, every theme
            // is enabled.
            return !PurchasedProducts.ProFeaturesEnabled && _themes[position].RequirePro;
        }
    }
}
