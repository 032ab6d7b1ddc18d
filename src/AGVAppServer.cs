/*
 * Builds the SuperSocket server from three parts: the session type, the request type and the
 * filter factory that splits frames. The Setup, startup and stop overrides only call the base
 * versions.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;

namespace AGVSimulationTool
{
    /// <summary>
    /// AGV服务
    /// </summary>
    public class AGVAppServer : AppServer<AGVSession, AGVRequestInfo>
    {
        public AGVAppServer() : base(new AGVReceiveFilterFactory())
        {
        }

        protected override bool Setup(IRootConfig rootConfig, IServerConfig config)
        {
            return base.Setup(rootConfig, config);
        }

        protected override void OnStartup()
        {
            base.OnStartup();
        }

        protected override void OnStopped()
        {
            base.OnStopped();
        }
    }
}
