// Stand-in for SuperSocket 1.6's SuperSocket.Facility (not served here): cuts a byte stream into
// frames that run from a begin mark to an end mark.
using SuperSocket.SocketBase.Protocol;
using System.Collections.Generic;

namespace SuperSocket.Facility.Protocol
{
    public abstract class BeginEndMarkReceiveFilter<TRequestInfo> : IReceiveFilter<TRequestInfo>
        where TRequestInfo : class, IRequestInfo
    {
        protected static readonly TRequestInfo NullRequestInfo = null;

        private readonly byte[] _BeginMark;
        private readonly byte[] _EndMark;
        private readonly List<byte> _Buffer = new List<byte>();

        protected BeginEndMarkReceiveFilter(byte[] beginMark, byte[] endMark)
        {
            _BeginMark = beginMark;
            _EndMark = endMark;
        }

        /// <summary>
        /// Gets a whole frame, both marks included; a null result is dropped.
        /// </summary>
        protected abstract TRequestInfo ProcessMatchedRequest(byte[] readBuffer, int offset, int length);

        public List<TRequestInfo> Filter(byte[] readBuffer, int offset, int length)
        {
            var requests = new List<TRequestInfo>();
            for (int i = offset; i < offset + length; i++)
            {
                _Buffer.Add(readBuffer[i]);
            }
            while (true)
            {
                int begin = IndexOf(_BeginMark, 0);
                if (begin < 0)
                {
                    // Keeps a begin mark that the next read may finish.
                    _Buffer.RemoveRange(0, System.Math.Max(0, _Buffer.Count - _BeginMark.Length + 1));
                    return requests;
                }
                _Buffer.RemoveRange(0, begin);
                int end = IndexOf(_EndMark, _BeginMark.Length);
                if (end < 0)
                {
                    return requests;
                }
                byte[] frame = _Buffer.GetRange(0, end + _EndMark.Length).ToArray();
                _Buffer.RemoveRange(0, frame.Length);
                TRequestInfo request = ProcessMatchedRequest(frame, 0, frame.Length);
                if (request != null)
                {
                    requests.Add(request);
                }
            }
        }

        private int IndexOf(byte[] mark, int start)
        {
            for (int i = start; i + mark.Length <= _Buffer.Count; i++)
            {
                int j = 0;
                while (j < mark.Length && _Buffer[i + j] == mark[j])
                {
                    j++;
                }
                if (j == mark.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
