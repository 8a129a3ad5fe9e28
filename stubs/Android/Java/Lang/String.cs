// Stand-in for Java.Lang.String (Mono.Android): a managed string in a Java peer.
namespace Java.Lang
{
    public sealed partial class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value) => _value = value;

        public override string ToString() => _value;
    }
}
