/*
 * Delegates for Consumer's per-item hooks, each taking the item by reference, and the interface
 * that exposes those three events to observers.
 */
using System;

namespace Telmelia.BIM.Gdx.Core.Dataflow
{
    public delegate void BeginProcessDataDelegate<T>(Consumer<T> sender, ref T data);

    public delegate void EndProcessDataDelegate<T>(Consumer<T> sender, ref T data);

    public delegate void ExceptionDelegate<T>(Consumer<T> sender, ref T data, Exception e);

    public interface IObservableConsumer<T>
    {
        event ExceptionDelegate<T> OnConsumerException;
        event BeginProcessDataDelegate<T> OnBeginProcessData;
        event EndProcessDataDelegate<T> OnEndProcessData;
    }
}
