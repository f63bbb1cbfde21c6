/*
 * Finds this machine's first usable IPv4 address and mask, and derives a subnet broadcast address
 * from an address and a mask.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SyreDor.Class
{
    public static class NetworkUtils
    {
        /// <summary>
        /// The first IPv4 unicast address of the first interface that is up is returned, in the
        /// order GetAllNetworkInterfaces gives.
        /// </summary>
        public static (IPAddress ip,IPAddress mask) GetCurrentIpV4AndMask()
        {
            // get list of all network interfaces
            var netInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            // loop through interfaces
            foreach (var netInterface in netInterfaces)
            {
                // only connected interfaces
                if (netInterface.OperationalStatus != OperationalStatus.Up)
                    continue;

                // get IP properties
                var ipProps = netInterface.GetIPProperties();

                // loop through IP addresses
                foreach (var addrInfo in ipProps.UnicastAddresses)
                {

                    // if this IP is IPv4 address, return it
                    if (addrInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        return (addrInfo.Address,addrInfo.IPv4Mask);
                }
            }
            // With no such address, the method returns loopback with an all-ones mask, whose
            // broadcast address is the address itself.
            return (new IPAddress(new byte[] {127,0,0,1}), new IPAddress(new byte[] {255,255,255,255}));
        }


        public static IPAddress GetBroadcastIpV4Address(IPAddress address, IPAddress mask) 
        {
            var intAddress = BitConverter.ToUInt32(address.GetAddressBytes(), 0);
            var intMask    = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);
            return new IPAddress( BitConverter.GetBytes(intAddress | ~intMask) );
        }

    }
}
