// Stand-in for SuperSocket 1.6 (not served here): requests and receive filters.
using System.Collections.Generic;
using System.Net;

namespace SuperSocket.SocketBase.Protocol
{
    public interface IRequestInfo
    {
        string Key { get; }
    }

    public interface IReceiveFilter<TRequestInfo> where TRequestInfo : IRequestInfo
    {
        /// <summary>
        /// Takes the bytes of one read and gives every request that they complete.
        /// </summary>
        List<TRequestInfo> Filter(byte[] readBuffer, int offset, int length);
    }

    public interface IReceiveFilterFactory<TRequestInfo> where TRequestInfo : IRequestInfo
    {
        IReceiveFilter<TRequestInfo> CreateFilter(IAppServer appServer, IAppSession appSession, IPEndPoint remoteEndPoint);
    }
}
