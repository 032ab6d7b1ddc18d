/*
 * Gives each new connection its own AGVReceiveFilter, so a partial frame buffered for one
 * connection is never joined with bytes from another.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;
using System.Net;

namespace AGVSimulationTool
{
    /// <summary>
    /// AGV接受数据流处理
    /// </summary>
    public class AGVReceiveFilterFactory : IReceiveFilterFactory<AGVRequestInfo>
    {
        public IReceiveFilter<AGVRequestInfo> CreateFilter(IAppServer appServer, IAppSession appSession, IPEndPoint remoteEndPoint)
        {
            return new AGVReceiveFilter();
        }
    }
}
