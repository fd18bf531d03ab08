/*
 * Queues one thread-pool work item for each setting chosen by the progress object's upgrade level,
 * and each item verifies that setting against its storage system. The progress object is given
 * each setting and its completion event before that setting's item is queued. If the operation was
 * canceled, or the verification throws, the exception is stored on the setting. Every item sets
 * its event in finally, so a failure cannot leave a waiter hanging. Only a progress object that is
 * not asynchronous is waited on here.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DraleLin
{
    /// <summary>
    /// Verifies each stored setting that the upgrade level selects against its array, one worker
    /// each, and lets the verification store what the array reports (version, array guid). A
    /// failure stays on the setting.
    /// </summary>
    public class HostConfigurationUpgrade
    {
        /// <summary>
        /// 120000 ms, which is two minutes, is the bound passed to WaitForAllDone.
        /// </summary>
        private const int UPGRADE_TIMEOUT_MS = 120000;
        private HostConfiguration m_configuration;
        private HostConfigurationUpgradeProgress m_progress;

        public HostConfigurationUpgrade(HostConfiguration configuration, HostConfigurationUpgradeProgress progress)
        {
            m_configuration = configuration;
            m_progress = progress;
        }

        public void UpgradeSettings()
        {
            foreach (StorageSystemSetting setting in m_configuration.FindSettingsToUpgrade(m_progress.GetUpgradeLevel()).Values)
            {
                ManualResetEvent done = new ManualResetEvent(false);
                m_progress.AddUpgrade(setting);
                m_progress.AddEvent(done);
                // Each pass of the foreach loop gets its own setting and done variables, so every
                // work item closes over its own pair.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        if (m_progress.IsCanceled())
                        {
                            throw new OperationCanceledException("Canceled Operation");
                        }
                        new StorageSystemFactory().Create(setting.StorageSystemName, setting.ArrayGuid).VerifyConnectionSettings(setting, true);
                    }
                    catch (Exception ex)
                    {
                        setting.m_exception = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
            }

            if (!m_progress.IsAsync())
            {
                m_progress.WaitForAllDone(UPGRADE_TIMEOUT_MS, true);
            }
        }
    }
}
