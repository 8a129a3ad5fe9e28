// Stand-in host: the launcher's placed widgets (ids and providers kept in widgets.txt in the data
// folder), drawing a widget from its last RemoteViews, and tapping a view of a drawn widget.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>A widget placed on the home screen.</summary>
    public sealed class PlacedWidget(int id, Type provider)
    {
        public int Id { get; } = id;
        public Type Provider { get; } = provider;

        /// <summary>The RemoteViews last given to AppWidgetManager.UpdateAppWidget.</summary>
        public RemoteViews? Views { get; internal set; }
    }

    public static partial class Host
    {
        private static List<PlacedWidget>? _widgets;
        private static string? _widgetsFile;
        private static int _lastWidgetId;

        public static IReadOnlyList<PlacedWidget> Widgets => LoadWidgets();

        internal static PlacedWidget? FindWidget(int appWidgetId) => Widgets.FirstOrDefault(w => w.Id == appWidgetId);

        /// <summary>A broadcast of the widget's provider carrying the widget's id (appWidgetId).</summary>
        internal static Intent WidgetIntent(string action, PlacedWidget widget) =>
            new Intent(Application.Context, widget.Provider).SetAction(action).PutExtra(AppWidgetManager.ExtraAppwidgetId, widget.Id);

        /// <summary>The user removes the widget from the home screen; its provider gets APPWIDGET_DELETED.</summary>
        public static void DeleteWidget(int appWidgetId)
        {
            RemoveWidget(appWidgetId);
            RunUntilIdle();
        }

        /// <summary>The widget drawn from its last RemoteViews, list rows included; null when it has none.</summary>
        public static View? DrawWidget(int appWidgetId) =>
            FindWidget(appWidgetId)?.Views?.Apply(Application.Context, null);

        /// <summary>
        /// Taps a view of the drawn widget (its click PendingIntent is sent); with a row, that row of
        /// the list view viewId (the row's fill-in intent merged into the list's template), or the
        /// row-th view with that id (e.g. a day cell of the grid). Returns whether there was something to tap.
        /// </summary>
        public static bool ClickWidgetView(int appWidgetId, int viewId, int? row = null)
        {
            var matches = View.Descendants(DrawWidget(appWidgetId)).Where(v => v.Id == viewId).ToList();
            var view = matches.FirstOrDefault();
            if (row != null) view = view is AbsListView list ? (row < list.ChildCount ? list.GetChildAt(row.Value) : null) : matches.ElementAtOrDefault(row.Value);
            if (view == null) return false;
            Post(() =>
            {
                if (row != null && RemoteViews.RowClicks.TryGetValue(view, out var click)) click();
                else view.PerformClick();
            });
            RunUntilIdle();
            return true;
        }

        internal static int AllocateWidgetId()
        {
            LoadWidgets();
            _lastWidgetId++;
            SaveWidgets();
            return _lastWidgetId;
        }

        internal static int PlaceWidget(Type provider)
        {
            var id = AllocateWidgetId();
            LoadWidgets().Add(new PlacedWidget(id, provider));
            SaveWidgets();
            return id;
        }

        internal static void RemoveWidget(int appWidgetId)
        {
            if (FindWidget(appWidgetId) is not { } widget) return;
            LoadWidgets().Remove(widget);
            SaveWidgets();
            SendBroadcast(WidgetIntent(AppWidgetManager.ActionAppwidgetDeleted, widget));
        }

        private static string WidgetsFile => Path.Combine(DataDirectory, "widgets.txt");

        /// <summary>widgets.txt: the last id given, then one "id provider" line per widget.</summary>
        private static List<PlacedWidget> LoadWidgets()
        {
            if (_widgets != null && _widgetsFile == WidgetsFile) return _widgets;
            _widgetsFile = WidgetsFile;
            var lines = File.Exists(WidgetsFile) ? File.ReadAllLines(WidgetsFile) : [];
            _lastWidgetId = lines.Length > 0 ? int.Parse(lines[0], CultureInfo.InvariantCulture) : 0;
            _widgets = lines.Skip(1).Select(l => l.Split(' ')).Select(p => (Id: int.Parse(p[0], CultureInfo.InvariantCulture), Type: FindComponentType(p[1])))
                .Where(w => w.Type != null).Select(w => new PlacedWidget(w.Id, w.Type!)).ToList();
            return _widgets;
        }

        private static void SaveWidgets() =>
            File.WriteAllLines(WidgetsFile, new[] { _lastWidgetId.ToString(CultureInfo.InvariantCulture) }.Concat(_widgets!.Select(w => $"{w.Id} {w.Provider.FullName}")));
    }
}
