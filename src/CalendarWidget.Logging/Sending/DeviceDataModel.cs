/*
 * Snapshots device details from Xamarin.Essentials DeviceInfo when constructed, so each outgoing
 * log carries values read at send time, not at logging time. Platform, idiom and device type are
 * stored as their ToString names; the id comes from the caller.
 */
using Xamarin.Essentials;

namespace CalendarWidget.Logging.Sending
{
    internal class DeviceDataModel
    {
        public string DeviceModel { get; }
        public string DeviceName { get; }
        public string DeviceType { get;  }
        public string Manufacturer { get;  }
        public string OperatingSystemVersion { get;  }
        public string Platform { get;  }
        public string Idiom { get; }
        public string DeviceId { get; }
        
        public DeviceDataModel(string deviceId)
        {
            DeviceModel = DeviceInfo.Model;
            Manufacturer = DeviceInfo.Manufacturer;
            DeviceName = DeviceInfo.Name;
            OperatingSystemVersion = DeviceInfo.VersionString;
            Platform = DeviceInfo.Platform.ToString();
            Idiom = DeviceInfo.Idiom.ToString();
            DeviceType = DeviceInfo.DeviceType.ToString();
            DeviceId = deviceId;
        }
    }
}
