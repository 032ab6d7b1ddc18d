/*
 * Resolves the host's own name through DNS and returns its first IPv4 address as text, or an empty
 * string when there is none or the lookup throws a SocketException.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Common.Helper
{
    /// <summary>
    /// 字符串帮助类
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 取得本机第一个IPv4地址,取不到时返回空字符串
        /// </summary>
        /// <returns></returns>
        public static string GetIPV4Address()
        {
            try
            {
                // Addresses are taken in the order DNS returns them, so on a machine with several
                // adapters this picks whichever comes first.
                var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? string.Empty : address.ToString();
            }
            catch (SocketException)
            {
                return string.Empty;
            }
        }
    }
}
