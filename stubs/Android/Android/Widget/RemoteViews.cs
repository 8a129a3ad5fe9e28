// Stand-in for Android.Widget.RemoteViews and RemoteViewsService (Mono.Android): the calls are
// recorded in order and Apply replays them onto the layout inflated from the app's resources;
// a list adapter set with SetRemoteAdapter is filled from the app's RemoteViewsService factory.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public partial class RemoteViews : Java.Lang.Object
    {
        /// <summary>The click of each list row that has a fill-in intent (for StandIn.Host.ClickWidgetView).</summary>
        internal static readonly ConditionalWeakTable<View, Action> RowClicks = new();

        private static readonly ConditionalWeakTable<View, PendingIntent> Templates = new();

        private readonly List<Action<View, Context, ViewGroup?>> _actions = new();

        public RemoteViews(string? packageName, int layoutId) => LayoutId = layoutId;

        public int LayoutId { get; }

        public void SetTextViewText(int viewId, string? text) => On<TextView>(viewId, v => v.Text = text);

        public void SetTextColor(int viewId, Color color) => On<TextView>(viewId, v => v.SetTextColor(color));

        /// <summary>Calls the named int setter on the view: setTextColor or setBackgroundColor.</summary>
        public void SetInt(int viewId, string? methodName, int value) => On<View>(viewId, v =>
        {
            switch (methodName)
            {
                case "setTextColor": ((TextView)v).SetTextColor(new Color(value)); break;
                case "setBackgroundColor": v.SetBackgroundColor(new Color(value)); break;
                default: throw new NotSupportedException($"RemoteViews can't call {methodName} on {v.GetType().Name}");
            }
        });

        public void SetViewVisibility(int viewId, ViewStates visibility) => On<View>(viewId, v => v.Visibility = visibility);

        public void SetImageViewBitmap(int viewId, Bitmap? bitmap) => On<ImageView>(viewId, v => v.SetImageBitmap(bitmap));

        public void SetImageViewResource(int viewId, int srcId) => On<ImageView>(viewId, v => v.SetImageResource(srcId));

        /// <summary>No layout engine here: the height is accepted and not applied.</summary>
        public void SetViewLayoutHeight(int viewId, float value, int units) { }

        public void AddView(int viewId, RemoteViews nestedView) =>
            _actions.Add((root, context, _) =>
            {
                var group = (ViewGroup)Find(root, viewId);
                group.AddView(nestedView.Apply(context, group));
            });

        public void RemoveAllViews(int viewId) => On<ViewGroup>(viewId, v => v.RemoveAllViews());

        public void SetOnClickPendingIntent(int viewId, PendingIntent? pendingIntent) => On<View>(viewId, v => v.Click += (_, _) => pendingIntent?.Send());

        public void SetPendingIntentTemplate(int viewId, PendingIntent? pendingIntentTemplate) => On<View>(viewId, v => Templates.AddOrUpdate(v, pendingIntentTemplate!));

        /// <summary>In a list row: a click sends the list's template with this intent filled in.</summary>
        public void SetOnClickFillInIntent(int viewId, Intent? fillInIntent) =>
            _actions.Add((root, _, parent) =>
            {
                var view = Find(root, viewId);
                void Click()
                {
                    if (parent != null && Templates.TryGetValue(parent, out var template)) template.Send(fillInIntent);
                }
                view.Click += (_, _) => Click();
                RowClicks.AddOrUpdate(root, Click);
            });

        /// <summary>
        /// Fills the list from the RemoteViewsService the intent names, as the widget host does:
        /// OnGetViewFactory, then the factory's OnCreate, OnDataSetChanged, Count and GetViewAt
        /// (on a worker thread, like Android's binder thread); each row is applied into the list.
        /// </summary>
        public void SetRemoteAdapter(int viewId, Intent? intent) => On<ViewGroup>(viewId, (list, context) =>
        {
            var rows = Task.Run(() =>
            {
                var type = StandIn.Host.FindComponentType(intent!.Component!.ClassName)!;
                var service = (RemoteViewsService)Activator.CreateInstance(type, true)!;
                service.OnCreate();
                var factory = service.OnGetViewFactory(intent)!;
                factory.OnCreate();
                factory.OnDataSetChanged();
                var result = new List<RemoteViews?>();
                for (var i = 0; i < factory.Count; i++) result.Add(factory.GetViewAt(i));
                factory.OnDestroy();
                return result;
            }).GetAwaiter().GetResult();
            list.RemoveAllViews();
            foreach (var row in rows)
            {
                if (row != null) list.AddView(row.Apply(context, list));
            }
        });

        /// <summary>Inflates the layout and applies the recorded calls to it.</summary>
        public View Apply(Context context, ViewGroup? parent)
        {
            var root = LayoutInflater.From(context).Inflate(LayoutId, null)!;
            foreach (var action in _actions) action(root, context, parent);
            return root;
        }

        private void On<T>(int viewId, Action<T> apply) where T : View => On<T>(viewId, (v, _) => apply(v));

        private void On<T>(int viewId, Action<T, Context> apply) where T : View =>
            _actions.Add((root, context, _) => apply((T)Find(root, viewId), context));

        private View Find(View root, int viewId) =>
            root.FindViewById(viewId) ?? throw new InvalidOperationException($"RemoteViews: no view {viewId} in layout {LayoutId}");
    }

    public abstract partial class RemoteViewsService : Service
    {
        public abstract IRemoteViewsFactory? OnGetViewFactory(Intent? intent);

        /// <summary>The members the widget host calls.</summary>
        public partial interface IRemoteViewsFactory
        {
            int Count { get; }
            RemoteViews? GetViewAt(int position);
            void OnCreate();
            void OnDataSetChanged();
            void OnDestroy();
        }
    }
}
