// Stand-in for Android.Util.TypedValue and ComplexUnitType (Mono.Android).
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Dip = 1,
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
    }
}
