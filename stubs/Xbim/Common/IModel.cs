// Replacement for Xbim.Common (not the real Xbim library): the model and transaction contracts 020 IFC calls.
using System;
using System.Collections.Generic;

namespace Xbim.Common
{
    /// <summary>
    /// A model holding entity instances; entities are created and changed only inside a transaction.
    /// </summary>
    public interface IModel
    {
        IEntityCollection Instances { get; }

        ITransaction BeginTransaction(string name);
    }

    /// <summary>
    /// Ends with Commit (keeps the changes) or RollBack (undoes them); disposing an open transaction
    /// rolls it back.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();

        void RollBack();
    }

    public interface IEntityCollection : IEnumerable<PersistEntity>
    {
        T New<T>() where T : PersistEntity, new();

        T New<T>(Action<T> init) where T : PersistEntity, new();

        IEnumerable<T> OfType<T>();
    }

    public enum XbimSchemaVersion
    {
        Ifc4
    }

    /// <summary>
    /// Unit sets a project can be initialised with.
    /// </summary>
    public enum ProjectUnits
    {
        /// <summary>
        /// SI units with lengths in millimetres (areas in square metres, volumes in cubic metres).
        /// </summary>
        SIUnitsUK
    }
}
