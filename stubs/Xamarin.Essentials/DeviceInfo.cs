// Stand-in for Xamarin.Essentials.DeviceInfo: describes the stand-in device.
namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        private readonly string _name;
        private DevicePlatform(string name) => _name = name;
        public static DevicePlatform Android { get; } = new("Android");
        public override string ToString() => _name;
    }

    public readonly struct DeviceIdiom
    {
        private readonly string _name;
        private DeviceIdiom(string name) => _name = name;
        public static DeviceIdiom Phone { get; } = new("Phone");
        public override string ToString() => _name;
    }

    public enum DeviceType
    {
        Virtual = 2,
    }

    /// <summary>
    /// Fixed values here, except Name, which is the host machine's name; Essentials reads each from
    /// the device.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "Stand-in";
        public static string Manufacturer => "Stand-in host";
        public static string Name => System.Environment.MachineName;
        public static string VersionString => "13";
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }
}
