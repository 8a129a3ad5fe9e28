// Stand-in for Java.Lang.Object (Mono.Android): the root of every Android peer; here a plain managed object.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public Object() { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
