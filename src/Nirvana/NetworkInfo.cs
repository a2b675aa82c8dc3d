using System.Net.NetworkInformation;

namespace Nirvana
{
    public static class NetworkInfo
    {
        public static string GetMacAddress()
        {
            // Returns the first interface with a non-empty hardware address, in the order the
            // system lists them; the loopback interface has none of its own.
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface nic in interfaces)
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                PhysicalAddress address = nic.GetPhysicalAddress();
                string mac = address.ToString();
                if (!string.IsNullOrEmpty(mac))
                {
                    return mac;
                }
            }
            // Empty when no interface reports a hardware address.
            return string.Empty;
        }
    }
}
