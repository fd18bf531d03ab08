/*
 * Wraps a PowerShell runspace and a RunspaceInvoke used to run script lines and collect their
 * output objects. InitializeRunSpace opens a default runspace. RunCmdLine runs a line through the
 * current invoker, creating one with its own runspace when none exists, and GetCmdLineProperty
 * narrows the output to one string. Reset closes the runspace, disposes the invoker and clears all
 * handles, and Dispose reaches it through Cleanup, so an instance can be set up again after a
 * reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace DraleLin
{
    public class TPowershell: IDisposable
    {
        public RunspaceConfiguration runSpaceConfig;

        /// <summary>
        /// Public handles: derived classes replace them during setup, and IsInitialized tests them
        /// for null; Reset closes the runspace and disposes the invoker.
        /// </summary>
        public Runspace runSpace;
        public RunspaceInvoke invoker;

        /// <summary>
        /// Set to -1 by Reset; GetPowershellVersion reports through its parameters rather than
        /// through these fields.
        /// </summary>
        public int m_majorVersionPShell;
        public int m_minorVersionPShell;

        public TPowershell()
        {
            runSpaceConfig = null;
            runSpace = null;
            invoker = null;  
        }
        private void Cleanup() 
        {
            Reset();
        }
        /// <summary>
        /// Builds a runspace from the default configuration; a failure returns false and may leave
        /// runSpaceConfig or runSpace set by the steps that did run.
        /// </summary>
        public virtual bool InitializeRunSpace()
        {
            Runspace iPowershellRunspace;
            RunspaceConfiguration iPowershellRunspaceConfig;
            bool success = false;
            try
            {
                // By default, the PipelinePowershellConfiguration object creates an
                // instance of a default Powershell Shell.
                // A user can create their own configuration in order to start up with
                // custom functionality (cmdlet's and providers.)

                // Setup the runspace configuration.
                iPowershellRunspaceConfig = RunspaceConfiguration.Create();
                runSpaceConfig = iPowershellRunspaceConfig;

                // Create a new runspace using the default configuration.
                iPowershellRunspace = RunspaceFactory.CreateRunspace(iPowershellRunspaceConfig);
                runSpace = iPowershellRunspace;

                // Finished with the initial configuration, so open the Runspace.
                iPowershellRunspace.Open();

                // Create an invoker so that we can issue commands easily.
                invoker = new RunspaceInvoke(runSpace);
                success = true;
            }
            catch(Exception e)
            {
                _ = e.Message;
                return false;
            }

            return success;
        }

        /// <summary>
        /// Runs cmdline through the invoker with an empty input pipeline and returns true, with
        /// resultsOut set to the output objects. If no invoker exists yet, one is created without
        /// arguments and uses its own default runspace. On an exception resultsOut is left as
        /// passed, the messages go to the console and false is returned.
        /// </summary>
        public bool RunCmdLine(ref Collection<PSObject> resultsOut, ref String errorOut, String cmdline)
        {
            Exception exceptionError;
            String message;
            bool success = false;

            IEnumerable<string> arguments = null;
            System.Collections.IList errorMsgs = null;

            try
            {
                arguments = new string[] { };
                errorMsgs = null;
                if (null == this.invoker)
                {
                    invoker = new RunspaceInvoke();
                }
                resultsOut = invoker.Invoke(cmdline, arguments, out errorMsgs);
                success = true;
            }
            catch (Exception except)
            {
                // Write to Console.
                Console.WriteLine("Failed to run cmdline: {0}", except.Message);

                // Collect the inner exception messages.
                message = string.Empty;
                // Inner messages are joined without separators, so an inner exception A wrapping B
                // prints as AB.
                exceptionError = except.InnerException;
                if (null != exceptionError)
                {
                    do
                    {
                        message += exceptionError.Message;
                        exceptionError = exceptionError.InnerException;
                    }
                    while (null != exceptionError);
                }
                Console.WriteLine("Inner exception: {0}", message);
            }
            return success;
        }

        /// <summary>
        /// Returns true only when the line yields exactly one object, whose string form goes to
        /// propertyOut. Zero objects, more than one, or a failed run return false with propertyOut
        /// empty. For example, a query whose single result is NonShared sets propertyOut to
        /// NonShared.
        /// </summary>
        public bool GetCmdLineProperty(ref string propertyOut, ref string errorOut, string cmdLine)
        {
            Collection<PSObject> object1 = null;

            // Get output in a proper manner
            propertyOut = String.Empty;

            if (!RunCmdLine(ref object1, ref errorOut, cmdLine))
            {
                return false;
            }

            if (object1.Count > 1)
            {
                return false;
            }

            // should only have one object, the string that I am looking for
            foreach (PSObject tempProperty in object1)
            {
                propertyOut = tempProperty.ToString();
                return true;
            }

            return false;
        }

        // cleanup the powershell environment and reset to start state.
        public bool Reset()
        {
            // handle case where user forgets to call Close()
            var localRunSpace = runSpace;
            if (null != localRunSpace)
            {
                localRunSpace.Close();
                runSpace = null;
            }

            // An invoker RunCmdLine made owns a runspace of its own.
            if (null != invoker)
            {
                invoker.Dispose();
            }
            // Every handle is nulled, so IsInitialized reads false afterwards and a later
            // InitializeRunSpace starts from scratch.
            runSpaceConfig = null;
            runSpace = null;
            invoker = null;
            m_majorVersionPShell = -1;
            m_minorVersionPShell = -1;
            
            return true;
        }

        /// <summary>
        /// Starts from 1.0 and replaces it with the Major and Minor of PSVersion from
        /// $psversiontable; if the line fails or yields nothing, 1.0 stays. The result is always
        /// true, so callers judge the outcome by the numbers. When it runs before any invoker
        /// exists, RunCmdLine creates one of its own, which the Exchange InitializeRunSpace later
        /// disposes.
        /// </summary>
        public bool GetPowershellVersion(ref int pMajorVersion, ref int pMinorVersion)
        {
            bool success = true;
            PSObject psObject = null;
            Exception exceptionError;
            Exception exception1 = null;
            IEnumerator<PSObject> IEnumerator = null;
            try
            {
                pMajorVersion = 1;
                pMinorVersion = 0;
                Collection<PSObject> @object = new Collection<PSObject>();
                string error = string.Empty;
                if (RunCmdLine(ref @object, ref error, "$psversiontable.Item(\"PSVersion\")"))
                {
                    IEnumerator = @object.GetEnumerator();
                    try
                    {
                        while (IEnumerator.MoveNext())
                        {
                            try
                            {
                                psObject = IEnumerator.Current;
                                // Reading all four properties first makes an object that lacks any
                                // of them throw and be skipped by the inner catch; if several
                                // objects come back, the last readable one wins.
                                _ = psObject.Properties["Major"].Value;
                                _ = psObject.Properties["Minor"].Value;
                                _ = psObject.Properties["Build"].Value;
                                _ = psObject.Properties["Revision"].Value;
                                pMajorVersion = (int)psObject.Properties["Major"].Value;
                                pMinorVersion = (int)psObject.Properties["Minor"].Value;
                                success = true;
                            }
                            catch (Exception except1)
                            {
                                exceptionError = except1;
                                _ = exceptionError.Message;
                            } 
                        }
                    }
                    finally
                    {
                        IEnumerator.Dispose();
                    }
                }
            }
            catch (Exception except)
            {
                exception1 = except;
                _ = exception1.Message;
            }

            return success;
        }

        /// <summary>
        /// Only the disposing path cleans up; with false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing) 
        {
            if (disposing) 
            {
                Cleanup();
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
