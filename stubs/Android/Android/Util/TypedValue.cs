// Stand-in for Android.Util.TypedValue and ComplexUnitType (Mono.Android).
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
    }
}
