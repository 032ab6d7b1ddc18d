/*
 * Defines the per-connection session type that AGVAppServer creates. Each override only forwards
 * to the SuperSocket base, so sessions are tracked in MultiManager's server event handlers rather
 * than here.
 */
using SuperSocket.SocketBase;
using System;

namespace AGVSimulationTool
{
    /// <summary>
    /// AGV通讯连接会话
    /// </summary>
    public class AGVSession : AppSession<AGVSession, AGVRequestInfo>
    {
        protected override void OnSessionStarted()
        {
            base.OnSessionStarted();
        }

        protected override void HandleUnknownRequest(AGVRequestInfo requestInfo)
        {
            base.HandleUnknownRequest(requestInfo);
        }

        protected override void HandleException(Exception e)
        {
            base.HandleException(e);
        }

        protected override void OnSessionClosed(CloseReason reason)
        {
            base.OnSessionClosed(reason);
        }
    }
}
