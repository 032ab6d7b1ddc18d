// Stand-in for SuperSocket 1.6 (not served here): one TCP client connection of an AppServer.
using SuperSocket.SocketBase.Protocol;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SuperSocket.SocketBase
{
    public abstract class AppSession<TAppSession, TRequestInfo> : IAppSession
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : class, IRequestInfo
    {
        private TcpClient _Client;
        private int _Closed;

        public string SessionID { get; } = Guid.NewGuid().ToString();

        public IPEndPoint RemoteEndPoint { get; private set; }

        public IAppServer AppServer { get; private set; }

        internal NetworkStream Stream { get; private set; }

        internal void Initialize(IAppServer appServer, TcpClient client)
        {
            AppServer = appServer;
            _Client = client;
            Stream = client.GetStream();
            RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
        }

        /// <summary>
        /// Writes synchronously and returns false only when the write throws. SuperSocket instead
        /// queues the data and returns false when its send queue is full.
        /// </summary>
        public bool TrySend(byte[] data, int offset, int length)
        {
            try
            {
                lock (Stream)
                {
                    Stream.Write(data, offset, length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the connection; true only the first time.
        /// </summary>
        internal bool Close()
        {
            if (Interlocked.Exchange(ref _Closed, 1) == 1)
            {
                return false;
            }
            _Client.Close();
            return true;
        }

        protected internal virtual void OnSessionStarted()
        {
        }

        /// <summary>
        /// A request that no NewRequestReceived handler takes.
        /// </summary>
        protected internal virtual void HandleUnknownRequest(TRequestInfo requestInfo)
        {
        }

        /// <summary>
        /// A request handler threw; the session goes on.
        /// </summary>
        protected internal virtual void HandleException(Exception e)
        {
        }

        protected internal virtual void OnSessionClosed(CloseReason reason)
        {
        }
    }
}
