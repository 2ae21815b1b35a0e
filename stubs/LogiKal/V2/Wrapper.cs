// Stand-in for the LogiKal API V2 (Orgadata.LogiDll), not the real library: the data of projects
// and elevations. Strings come as UTF-16 strings in COM task memory that the caller frees.
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices.ComTypes;
using LogiKal.StandIn.Model;

namespace Orgadata.LogiDll.API.V2.Api
{
    /// <summary>An elevation as the API hands it out.</summary>
    public interface IElevationData
    {
    }

    public enum ElevationDataDrawingFormat
    {
        Jpeg,
        PlainMetaFile,
        PlainBitmap
    }

    internal sealed class ElevationHandle : IElevationData
    {
        public ElevationHandle(LogiKalDatabase database, global::System.Guid elevationGuid)
        {
            Database = database;
            ElevationGuid = elevationGuid;
        }

        public LogiKalDatabase Database { get; }
        public global::System.Guid ElevationGuid { get; }
    }
}

namespace Orgadata.LogiDll.API.V2.Api.Wrapper
{
    public sealed class ProjectData : global::System.IDisposable
    {
        private readonly ProjectRecord _record;

        internal ProjectData(ProjectRecord record)
        {
            _record = record;
        }

        public global::System.IntPtr Guid() => ApiSession.ToPtr(_record.Guid.ToString("B"));

        public global::System.IntPtr Name() => ApiSession.ToPtr(_record.Name);

        public global::System.IntPtr PersonInCharge() => ApiSession.ToPtr(_record.PersonInCharge);

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The current data of one elevation; every call reads the program's present state.
    /// </summary>
    public sealed class ElevationData : global::System.IDisposable
    {
        private readonly LogiKalDatabase _database;
        private readonly global::System.Guid _elevationGuid;

        public ElevationData(IElevationData elevationData, Proxy.ApiProxy apiProxy)
        {
            var handle = (ElevationHandle)elevationData ?? throw new global::System.ArgumentNullException(nameof(elevationData));
            _database = handle.Database;
            _elevationGuid = handle.ElevationGuid;
        }

        internal ElevationData(LogiKalDatabase database, global::System.Guid elevationGuid)
        {
            _database = database;
            _elevationGuid = elevationGuid;
        }

        private ElevationRecord Record => _database.FindElevation(_elevationGuid, out _, out _);

        private static global::System.IntPtr Text(string value) => ApiSession.ToPtr(value);

        public global::System.IntPtr Guid() => Record == null ? global::System.IntPtr.Zero : Text(Record.Guid.ToString("B"));

        public global::System.IntPtr VersionGuid() => Record == null ? global::System.IntPtr.Zero : Text(Record.VersionGuid.ToString("B"));

        public global::System.IntPtr ElementPriceListSourceGuid() =>
            Record == null || Record.ElementPriceListSourceGuid == global::System.Guid.Empty
                ? global::System.IntPtr.Zero
                : Text(Record.ElementPriceListSourceGuid.ToString("B"));

        public global::System.IntPtr ElevationNo() => Text(Record?.Number);

        public global::System.IntPtr System() => Text(Record?.System);

        public global::System.IntPtr AutomaticDescription() => Text(Record?.AutomaticDescription);

        public global::System.IntPtr ModelDescription() => Text(Record?.ModelDescription);

        public global::System.IntPtr ShortDescription() => Text(Record?.ShortDescription);

        public bool IsFinished() => Record?.IsFinished ?? false;

        public bool IsLocked() => Record?.IsLocked ?? false;

        public bool Deleted() => Record?.IsDeleted ?? false;

        public bool IsAlternative() => Record?.IsAlternative ?? false;

        public double Height() => Record?.Height ?? 0;

        public double Width() => Record?.Width ?? 0;

        public double UValue() => Record?.UValue ?? 0;

        public int GetInstanceGuidListCount() => Record?.Instances.Count ?? 0;

        public global::System.IntPtr GetInstanceGuid(int index)
        {
            var instances = Record?.Instances ?? new List<InstanceRecord>();
            return index < 0 || index >= instances.Count ? global::System.IntPtr.Zero : Text(instances[index].Guid.ToString("B"));
        }

        public ElevationDataDrawing GetElevationDataDrawing() => Record == null ? null : new ElevationDataDrawing(Record);

        public void Dispose()
        {
        }
    }

    public sealed class ElevationDataDrawing : global::System.IDisposable
    {
        private readonly ElevationRecord _record;

        internal ElevationDataDrawing(ElevationRecord record)
        {
            _record = record;
        }

        /// <summary>
        /// Draws the elevation in the given size; an elevation that is not finished has no drawing
        /// yet. The drawing shows dimension lines when asked for.
        /// </summary>
        public bool GetDrawingOptionalWithDimensionsAndText(ElevationDataDrawingFormat format, double width, double height,
            out IStream stream, bool withDimensions, bool withText)
        {
            stream = null;
            if (!_record.IsFinished || width < 1 || height < 1)
            {
                return false;
            }

            byte[] content;
            switch (format)
            {
                case ElevationDataDrawingFormat.PlainMetaFile:
                    content = ElevationPicture.Metafile(_record, (int)width, (int)height, withDimensions);
                    break;
                case ElevationDataDrawingFormat.Jpeg:
                    content = ElevationPicture.Raster(_record, (int)width, (int)height, withDimensions, ImageFormat.Jpeg);
                    break;
                case ElevationDataDrawingFormat.PlainBitmap:
                    content = ElevationPicture.Raster(_record, (int)width, (int)height, withDimensions, ImageFormat.Bmp);
                    break;
                default:
                    return false;
            }

            stream = new ComStream(content);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
