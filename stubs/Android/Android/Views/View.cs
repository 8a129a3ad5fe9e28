// Stand-in for Android.Views.View, ViewGroup and ViewStates (Mono.Android): a plain view tree
// without drawing; clicks honour Enabled and visibility.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8,
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        internal ViewGroup? Parent;

        public View(Context? context) { }

        public virtual int Id { get; set; } = NoId;

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public Drawable? Background { get; set; }

        /// <summary>True when this view and all its ancestors are visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && Parent?.IsShown != false;

        public event EventHandler? Click;

        /// <summary>Raises Click; a disabled or hidden view ignores the tap, as a touch would.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled || !IsShown) return false;
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            if (Background is ColorDrawable drawable) drawable.Color = color;
            else Background = new ColorDrawable(color);
        }

        public View? FindViewById(int id) => Descendants(this).FirstOrDefault(v => v.Id == id);

        public T? FindViewById<T>(int id) where T : View => (T?)FindViewById(id);

        /// <summary>The view and every view under it, depth first; none for null.</summary>
        internal static IEnumerable<View> Descendants(View? view) =>
            view == null ? [] : new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Descendants(group.GetChildAt(i))) : []);
    }

    public abstract partial class ViewGroup : View
    {
        private readonly List<View> _children = new();

        protected ViewGroup(Context? context) : base(context) { }

        public int ChildCount => _children.Count;

        public View? GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View? child)
        {
            if (child == null) return;
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
            child.Parent = this;
            _children.Add(child);
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children) child.Parent = null;
            _children.Clear();
        }
    }
}
