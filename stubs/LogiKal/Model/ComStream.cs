// Stand-in for the LogiKal program (not the real LogiKal): the COM IStream the V2 API hands out
// and takes, here over a managed MemoryStream.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace LogiKal.StandIn.Model
{
    internal sealed class ComStream : IStream
    {
        private readonly MemoryStream _stream;

        public ComStream(byte[] content)
        {
            _stream = new MemoryStream();
            _stream.Write(content, 0, content.Length);
            _stream.Position = 0;
        }

        /// <summary>Reads an IStream from its current position to its end.</summary>
        public static byte[] ReadToEnd(IStream stream)
        {
            var result = new MemoryStream();
            var buffer = new byte[81920];
            var bytesRead = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                while (true)
                {
                    Marshal.WriteInt32(bytesRead, 0);
                    stream.Read(buffer, buffer.Length, bytesRead);
                    var count = Marshal.ReadInt32(bytesRead);
                    if (count <= 0)
                    {
                        break;
                    }
                    result.Write(buffer, 0, count);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(bytesRead);
            }
            return result.ToArray();
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            var count = _stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, count);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            _stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            var position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize) => _stream.SetLength(libNewSize);

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            var buffer = new byte[Math.Max(0, Math.Min(cb, _stream.Length - _stream.Position))];
            var count = _stream.Read(buffer, 0, buffer.Length);
            pstm.Write(buffer, count, IntPtr.Zero);
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt64(pcbRead, count);
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt64(pcbWritten, count);
        }

        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG { cbSize = _stream.Length, type = 2 };
        }

        /// <summary>
        /// The clone here holds its own copy of the bytes and starts at position 0, unlike a COM
        /// IStream clone, which shares the original's data, so that writes through either are seen
        /// by both, and starts at the original's current seek position.
        /// </summary>
        public void Clone(out IStream ppstm)
        {
            ppstm = new ComStream(_stream.ToArray());
        }
    }
}
