// Stand-in for AndroidX.AppCompat.App.AppCompatActivity (Xamarin.AndroidX.AppCompat).
namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : Fragment.App.FragmentActivity
    {
    }
}
