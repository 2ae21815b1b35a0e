using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Telmelia.BIM.Shared.Interop
{
    /// <summary>
    /// Reads and writes a COM <see cref="IStream"/> through a managed <see cref="Stream"/>.
    /// With <c>ownsStream</c> the COM object is released when the wrapper is disposed.
    /// </summary>
    public sealed class StreamWrapper : Stream
    {
        private const int StreamSeekSet = 0;
        private const int StreamSeekCur = 1;
        private const int StreamSeekEnd = 2;
        private const int StatFlagNoName = 1;

        private IStream _stream;
        private readonly bool _ownsStream;

        public StreamWrapper(IStream stream, bool ownsStream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
            _ownsStream = ownsStream;
        }

        /// <summary>
        /// These report true until the wrapper is disposed, without asking the COM stream.
        /// </summary>
        public override bool CanRead => _stream != null;
        public override bool CanSeek => _stream != null;
        public override bool CanWrite => _stream != null;

        public override long Length
        {
            get
            {
                // STATFLAG_NONAME stops Stat from allocating a name string that the caller would
                // then have to free.
                GetStream().Stat(out STATSTG statstg, StatFlagNoName);
                return statstg.cbSize;
            }
        }

        public override long Position
        {
            get => Seek(0, SeekOrigin.Current);
            set => Seek(value, SeekOrigin.Begin);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            // IStream.Read fills from the start of the array, so reads at an offset go through a
            // temporary buffer.
            byte[] target = offset == 0 ? buffer : new byte[count];
            // IStream.Read reports its count through a pointer, so four unmanaged bytes are
            // allocated here and freed in finally.
            IntPtr bytesRead = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                // The count is zeroed first, so a callee that never writes it is read as zero
                // bytes.
                Marshal.WriteInt32(bytesRead, 0);
                GetStream().Read(target, count, bytesRead);
                int read = Marshal.ReadInt32(bytesRead);
                if (offset != 0)
                {
                    // Only the bytes actually read are copied to the caller's offset.
                    Array.Copy(target, 0, buffer, offset, read);
                }

                return read;
            }
            finally
            {
                Marshal.FreeHGlobal(bytesRead);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            // At offset zero the caller's array is passed as it is, because IStream.Write takes
            // the first count bytes.
            byte[] source = buffer;
            if (offset != 0)
            {
                source = new byte[count];
                Array.Copy(buffer, offset, source, 0, count);
            }

            GetStream().Write(source, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // The STREAM_SEEK values match SeekOrigin, but they are mapped one by one so that an
            // undefined origin throws.
            int seekOrigin = origin switch
            {
                SeekOrigin.Begin => StreamSeekSet,
                SeekOrigin.Current => StreamSeekCur,
                SeekOrigin.End => StreamSeekEnd,
                _ => throw new ArgumentOutOfRangeException(nameof(origin), origin, null)
            };

            IntPtr newPosition = Marshal.AllocHGlobal(sizeof(long));
            try
            {
                Marshal.WriteInt64(newPosition, 0);
                GetStream().Seek(offset, seekOrigin, newPosition);
                return Marshal.ReadInt64(newPosition);
            }
            finally
            {
                Marshal.FreeHGlobal(newPosition);
            }
        }

        public override void SetLength(long value)
        {
            GetStream().SetSize(value);
        }

        public override void Flush()
        {
            // Zero is STGC_DEFAULT.
            GetStream().Commit(0);
        }

        protected override void Dispose(bool disposing)
        {
            // Only runtime callable wrappers are released. A managed IStream such as ManagedStream
            // is not a COM object and is left untouched.
            if (_stream != null && _ownsStream && Marshal.IsComObject(_stream))
            {
                Marshal.ReleaseComObject(_stream);
            }

            // With the field null, GetStream throws ObjectDisposedException and the Can properties
            // return false.
            _stream = null;
            base.Dispose(disposing);
        }

        private IStream GetStream()
        {
            return _stream ?? throw new ObjectDisposedException(nameof(StreamWrapper));
        }
    }
}
