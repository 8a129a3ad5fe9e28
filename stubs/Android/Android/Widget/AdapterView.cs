// Stand-in for Android.Widget adapters and adapter views (Mono.Android): IListAdapter, BaseAdapter,
// AdapterView, AbsListView, GridView and ListView. A list view builds one child per adapter item at once
// (no scrolling), handing each position its previous view back for recycling.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>The members of IListAdapter and its base IAdapter that the host calls.</summary>
    public partial interface IListAdapter
    {
        int Count { get; }

        long GetItemId(int position);

        View? GetView(int position, View? convertView, ViewGroup? parent);

        bool IsEnabled(int position);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action? DataSetChanged;

        public abstract int Count { get; }

        public abstract Java.Lang.Object? GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View? GetView(int position, View? convertView, ViewGroup? parent);

        public virtual bool IsEnabled(int position) => true;

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context? context) : base(context) { }

        public event EventHandler<ItemClickEventArgs>? ItemClick;

        public virtual bool PerformItemClick(View? view, int position, long id)
        {
            // The event carries only the position; Android's listener also gets the clicked view
            // and row id.
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
            return ItemClick != null;
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) => Position = position;

            public int Position { get; }
        }
    }

    public abstract partial class AbsListView : AdapterView
    {
        private IListAdapter? _adapter;

        protected AbsListView(Context? context) : base(context) { }

        public virtual IListAdapter? Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old) old.DataSetChanged -= Populate;
                _adapter = value;
                if (_adapter is BaseAdapter adapter) adapter.DataSetChanged += Populate;
                Populate();
            }
        }

        private void Populate()
        {
            var old = new List<View?>();
            for (var i = 0; i < ChildCount; i++) old.Add(GetChildAt(i));
            RemoveAllViews();
            // Rows are rebuilt at once on each data change, and IsEnabled is never consulted,
            // unlike Android's list views.
            for (var i = 0; i < (_adapter?.Count ?? 0); i++)
                AddView(_adapter!.GetView(i, i < old.Count ? old[i] : null, this));
        }
    }

    public partial class GridView : AbsListView
    {
        public GridView(Context? context) : base(context) { }
    }

    public partial class ListView : AbsListView
    {
        public ListView(Context? context) : base(context) { }
    }
}
