/*
 * Looks up the device's local IP addresses through System.Net.NetworkInformation. Start logs the
 * gateway collection and each unicast address of every Wi-Fi or Ethernet interface. GetIP scans
 * every interface for an address of the requested family and returns it as text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net.NetworkInformation;
using System.Net.Sockets;

public class IPManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
           

            Debug.Log(item.GetIPProperties().GatewayAddresses);

            // Only Wi-Fi and Ethernet interfaces are examined here. GetIP has no such filter and
            // also sees other interface types, such as loopback.
            if (item.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                item.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            {
                foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        Debug.Log(ip.Address);
                    }
                    Debug.Log(ip.Address);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when IPv6 is requested but the OS does not support it, and an empty string when
    /// no address of the family is found.
    /// </summary>
    public static string GetIP(ADDRESSFAM Addfam)
    {
        //Return null if ADDRESSFAM is Ipv6 but Os does not support it
        if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
        {
            return null;
        }

        string output = "";

        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {

            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
                if (Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        // Each match overwrites output, so the last matching address of the last
                        // interface is returned, not the first.
                        output = ip.Address.ToString();

                    }
                }
                else if (Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }
        return output;
    }

}
