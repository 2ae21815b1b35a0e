using System;
using System.Threading.Tasks;

namespace Telmelia.BIM.Gdx.Provider.Tasks
{
    /// <summary>
    /// Represents a single task to retrieve tesselations of curves or surfaces from the provider.
    /// </summary>
    public abstract class ProviderTask<T>
    {
        protected ProviderTask(Construction.NodePayload data)
        {
            // Data is never null for subclasses.
            this.Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public Task<T> ExecuteAsync()
        {
            // Runs Execute on the thread pool; any exception surfaces through the returned task.
            return Task.Run<T>(this.Execute);
        }

        public abstract T Execute();

        protected Construction.NodePayload Data { get; }
    }
}
