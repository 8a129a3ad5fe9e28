// Stand-in for the manifest attributes of Mono.Android (Android.App and Android.Content): the host
// reads them where Android reads the generated manifest.
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string? Name { get; set; }
        public string? Permission { get; set; }
    }
}
