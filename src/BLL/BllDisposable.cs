using System;

namespace BLL
{
    /// <summary>
    /// Base of the report classes: a disposable that holds nothing of its own.
    /// </summary>
    public abstract class BllDisposable : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
