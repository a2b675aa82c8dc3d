using System;

namespace Nirvana
{
    /// <summary>
    /// The handle of one listener of a signal; Dispose stops that listener.
    /// </summary>
    public sealed class SignalHandle : IDisposable
    {
        private Action dispose;

        internal SignalHandle(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            if (this.dispose != null)
            {
                this.dispose();
                this.dispose = null;
            }
        }
    }
}
