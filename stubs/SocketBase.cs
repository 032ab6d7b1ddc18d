// Stand-in for SuperSocket 1.6 (not served here): the interfaces, delegates and close reasons that
// the program's server and session use.
namespace SuperSocket.SocketBase
{
    public interface IAppServer
    {
        string Name { get; }
    }

    public interface IAppSession
    {
        string SessionID { get; }
    }

    public enum CloseReason
    {
        ServerShutdown,
        ClientClosing,
        SocketError
    }

    public delegate void SessionHandler<TAppSession>(TAppSession session);

    public delegate void SessionHandler<TAppSession, TParam>(TAppSession session, TParam value);

    public delegate void RequestHandler<TAppSession, TRequestInfo>(TAppSession session, TRequestInfo requestInfo);
}

namespace SuperSocket.SocketBase.Config
{
    public interface IRootConfig
    {
    }

    public interface IServerConfig
    {
        int Port { get; }
    }
}
