/*
 * Serializes registry read-modify-write sections across the whole process. The constructor blocks
 * on a single static lock and Dispose releases it, so hold an instance in a using block.
 */
using System;
using System.Threading;

namespace DraleLin
{
    /// <summary>
    /// Holds the host configuration lock for a registry read-modify-write.
    /// </summary>
    public class ConfigGateKeeper : IDisposable
    {
        private static readonly object s_configLock = new object();
        private bool m_held;

        public ConfigGateKeeper(HostConfiguration configuration)
        {
            Monitor.Enter(s_configLock, ref m_held);
        }

        public void Dispose()
        {
            if (m_held)
            {
                // This is cleared before Exit, so a second Dispose does not release the lock
                // twice.
                m_held = false;
                Monitor.Exit(s_configLock);
            }
        }
    }
}
