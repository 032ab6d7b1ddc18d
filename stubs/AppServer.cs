// Stand-in for SuperSocket 1.6 (not served here): a TCP server that accepts clients on one port,
// cuts what each sends into requests with the factory's filter and raises its events.
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase.Protocol;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SuperSocket.SocketBase
{
    public abstract class AppServer<TAppSession, TRequestInfo> : IAppServer
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : class, IRequestInfo
    {
        private static int _Count;
        private readonly IReceiveFilterFactory<TRequestInfo> _ReceiveFilterFactory;
        private readonly ConcurrentDictionary<string, TAppSession> _Sessions = new ConcurrentDictionary<string, TAppSession>();
        private TcpListener _Listener;
        private int _Port;

        public event SessionHandler<TAppSession> NewSessionConnected;
        public event RequestHandler<TAppSession, TRequestInfo> NewRequestReceived;
        public event SessionHandler<TAppSession, CloseReason> SessionClosed;

        public string Name { get; }

        protected AppServer(IReceiveFilterFactory<TRequestInfo> receiveFilterFactory)
        {
            _ReceiveFilterFactory = receiveFilterFactory;
            Name = GetType().Name + "-" + Interlocked.Increment(ref _Count);
        }

        public bool Setup(int port)
        {
            var config = new ServerConfig { Port = port };
            return Setup(config, config);
        }

        protected virtual bool Setup(IRootConfig rootConfig, IServerConfig config)
        {
            _Port = config.Port;
            return _Port >= IPEndPoint.MinPort && _Port <= IPEndPoint.MaxPort;
        }

        public bool Start()
        {
            try
            {
                _Listener = new TcpListener(IPAddress.Any, _Port);
                _Listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }
            // Each accepted client gets its own thread, and there is no connection limit.
            // SuperSocket instead receives asynchronously and refuses clients beyond its
            // configured maximum connection number.
            new Thread(Accept) { IsBackground = true }.Start(_Listener);
            OnStartup();
            return true;
        }

        public void Stop()
        {
            if (_Listener == null)
            {
                return;
            }
            _Listener.Stop();
            _Listener = null;
            foreach (var session in _Sessions.Values)
            {
                Close(session, CloseReason.ServerShutdown);
            }
            OnStopped();
        }

        protected virtual void OnStartup()
        {
        }

        protected virtual void OnStopped()
        {
        }

        public TAppSession GetSessionByID(string sessionID)
        {
            _Sessions.TryGetValue(sessionID, out TAppSession session);
            return session;
        }

        private void Accept(object listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = ((TcpListener)listener).AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var session = new TAppSession();
                session.Initialize(this, client);
                _Sessions[session.SessionID] = session;
                session.OnSessionStarted();
                NewSessionConnected?.Invoke(session);
                new Thread(() => Receive(session)) { IsBackground = true }.Start();
            }
        }

        private void Receive(TAppSession session)
        {
            var filter = _ReceiveFilterFactory.CreateFilter(this, session, session.RemoteEndPoint);
            var buffer = new byte[4096];
            var reason = CloseReason.ClientClosing;
            try
            {
                int length;
                while ((length = session.Stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    foreach (var request in filter.Filter(buffer, 0, length))
                    {
                        var handler = NewRequestReceived;
                        if (handler == null)
                        {
                            session.HandleUnknownRequest(request);
                            continue;
                        }
                        try
                        {
                            handler(session, request);
                        }
                        catch (Exception e)
                        {
                            session.HandleException(e);
                        }
                    }
                }
            }
            catch (Exception)
            {
                reason = CloseReason.SocketError;
            }
            Close(session, reason);
        }

        private void Close(TAppSession session, CloseReason reason)
        {
            if (!session.Close())
            {
                return;
            }
            _Sessions.TryRemove(session.SessionID, out _);
            session.OnSessionClosed(reason);
            SessionClosed?.Invoke(session, reason);
        }

        private class ServerConfig : IRootConfig, IServerConfig
        {
            public int Port { get; set; }
        }
    }
}
