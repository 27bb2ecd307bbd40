// Stand-in for Xam.Plugin.DeviceInfo (not served here): the members the app calls, read from this
// machine. Platform says Android, as the plugin's Android build does; Id is the machine id and Model
// the machine's name.
using System;
using System.IO;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        public Abstractions.Platform Platform => Abstractions.Platform.Android;

        public string Model => Environment.MachineName;

        public string Id => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }
}
