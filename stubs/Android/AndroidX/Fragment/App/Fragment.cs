// Stand-in for AndroidX.Fragment.App (Xamarin.AndroidX.Fragment): FragmentActivity with its
// SupportFragmentManager, Fragment, DialogFragment and FragmentTransaction. A committed replacement
// attaches the fragment, inflates its view into the container and resumes it with the activity.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
        private FragmentManager? _fragmentManager;

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this);

        protected override void OnResume()
        {
            base.OnResume();
            foreach (var fragment in SupportFragmentManager.Fragments) fragment.OnResume();
        }

        protected override void OnPause()
        {
            foreach (var fragment in SupportFragmentManager.Fragments) fragment.OnPause();
            base.OnPause();
        }
    }

    public partial class Fragment : Java.Lang.Object
    {
        internal int ContainerId;

        public Fragment() { }

        public FragmentActivity? Activity { get; internal set; }

        public Context? Context => Activity;

        public Android.Content.Res.Resources Resources => RequireContext().Resources!;

        public Context RequireContext() => Context ?? throw new InvalidOperationException($"Fragment {this} not attached to a context.");

        public virtual void OnAttach(Context context) { }

        public virtual View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle? savedInstanceState) { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }
    }

    public partial class DialogFragment : Fragment
    {
        public DialogFragment() { }

        /// <summary>Attaches to the manager's activity, creates the dialog and shows it.</summary>
        public virtual void Show(FragmentManager manager, string? tag)
        {
            // Unlike Android, which commits a fragment transaction and creates and shows the
            // dialog later on the main thread, this attaches and shows at once and ignores the
            // tag.
            if (manager.IsDestroyed) throw new InvalidOperationException("FragmentManager has been destroyed");
            Activity = manager.Activity;
            manager.Fragments.Add(this);
            OnAttach(manager.Activity);
            OnCreateDialog(null).Show();
        }

        public virtual Dialog OnCreateDialog(Bundle? savedInstanceState)
        {
            Dialog? dialog = null;
            CreatePeerDialog(ref dialog);
            return dialog ?? new Dialog(RequireContext());
        }

        /// <summary>Lets a binding supply the dialog of its Java peer (see the colour-picker binding).</summary>
        partial void CreatePeerDialog(ref Dialog? dialog);
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(FragmentActivity activity) => Activity = activity;

        internal FragmentActivity Activity { get; }

        public bool IsDestroyed => Activity.IsDestroyed;

        public IList<Fragment> Fragments { get; } = new List<Fragment>();

        public FragmentTransaction BeginTransaction() => new(this);
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<(int ContainerId, Fragment Fragment)> _replacements = new();

        internal FragmentTransaction(FragmentManager manager) => _manager = manager;

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _replacements.Add((containerViewId, fragment));
            return this;
        }

        /// <summary>Runs on the main thread later, as on Android.</summary>
        public int Commit()
        {
            // Returns 0, where Android returns a negative number unless the transaction was added
            // to the back stack; nor is a second commit rejected as Android does.
            Android.StandIn.Host.Post(CommitNow);
            return 0;
        }

        public void CommitNow()
        {
            var activity = _manager.Activity;
            foreach (var (containerId, fragment) in _replacements)
            {
                var container = activity.FindViewById(containerId) as ViewGroup
                                ?? throw new ArgumentException($"No view found for id {containerId} for fragment {fragment}");
                foreach (var old in _manager.Fragments.Where(f => f.ContainerId == containerId).ToList())
                {
                    // Replaced fragments are only paused and dropped; Android also stops them,
                    // destroys their views and detaches them.
                    if (activity.Resumed) old.OnPause();
                    _manager.Fragments.Remove(old);
                }
                container.RemoveAllViews();
                fragment.Activity = activity;
                fragment.ContainerId = containerId;
                _manager.Fragments.Add(fragment);
                fragment.OnAttach(activity);
                var view = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
                if (view != null)
                {
                    container.AddView(view);
                    fragment.OnViewCreated(view, null);
                }
                if (activity.Resumed) fragment.OnResume();
            }
        }
    }
}
