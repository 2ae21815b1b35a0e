using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Telmelia.BIM.Shared.Interop
{
    /// <summary>
    /// Hands a managed <see cref="Stream"/> to COM callers as an <see cref="IStream"/>.
    /// Disposing it disposes the wrapped stream.
    /// </summary>
    public sealed class ManagedStream : IStream, IDisposable
    {
        private readonly Stream _stream;

        public ManagedStream(Stream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        /// <summary>
        /// pv must hold at least cb bytes. pcbRead may be zero when the caller does not want the
        /// count.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int total = 0;
            int read;
            // A stream may return fewer bytes than asked for before its end, so reading goes on
            // until cb bytes or the end are reached, as IStream callers expect.
            while (total < cb && (read = _stream.Read(pv, total, cb - total)) > 0)
            {
                total += read;
            }

            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, total);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            // Stream.Write either writes all cb bytes or throws, which is why cb is reported as
            // the written count.
            _stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // STREAM_SEEK_SET, STREAM_SEEK_CUR and STREAM_SEEK_END have the values of SeekOrigin.
            long position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            _stream.SetLength(libNewSize);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // 81920 bytes stays below the 85000-byte threshold of the large object heap.
            var buffer = new byte[81920];
            long total = 0;
            while (total < cb)
            {
                // The minimum is never more than buffer.Length, so the cast to int cannot
                // overflow.
                int read = _stream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, cb - total));
                if (read <= 0)
                {
                    break;
                }

                // The target's own count is not requested, so every byte read is counted as
                // written.
                pstm.Write(buffer, read, IntPtr.Zero);
                total += read;
            }

            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, total);
            }

            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, total);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            _stream.Flush();
        }

        public void Revert()
        {
            throw new NotSupportedException();
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            // grfStatFlag is ignored, and no name is ever returned.
            pstatstg = new STATSTG
            {
                type = 2, // STGTY_STREAM
                cbSize = _stream.Length,
                grfMode = _stream.CanWrite ? (_stream.CanRead ? 2 : 1) : 0 // STGM_READWRITE, STGM_WRITE, STGM_READ
            };
        }

        public void Clone(out IStream ppstm)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            // The wrapped stream is disposed together with this object, so the caller must not use
            // it afterwards.
            _stream.Dispose();
        }
    }
}
