// Stand-in for Java.Lang.Integer and Java.Lang.Object's implicit conversion from int (Mono.Android).
namespace Java.Lang
{
    public sealed partial class Integer : Object
    {
        public Integer(int value) => Value = value;

        internal int Value { get; }

        public override string ToString() => Value.ToString();
    }

    public partial class Object
    {
        public static implicit operator Object(int value) => new Integer(value);
    }
}
