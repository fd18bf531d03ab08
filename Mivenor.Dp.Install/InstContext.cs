/*
 * Reads installer parameters and writes diagnostics to the install log, using a saved-state
 * dictionary and an InstallContext. The static GetValue reads one parameter and turns any failure
 * into an empty string. Exists and HasValueEqual both rely on that empty-string rule. The static
 * DumpStateContext logs every state entry and then every context parameter, swallowing any
 * exception. The instance overload runs that dump with its own fields and then logs how two flags
 * resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Linq;
using System.Windows.Forms;

namespace Mivenor.Dp.Install
{
    public class InstContext
    {
        #region Member Fields
        //The saved state of the install
        IDictionary stateSaver;
        InstallContext Context;

        #endregion

        #region Public Methods

        public InstContext(IDictionary stateSaver, InstallContext Context)
        {
            this.stateSaver = stateSaver;
            this.Context = Context;
        }

        public bool HasValueEqual(String key, string value)
        {
            // A missing key reads as empty, so HasValueEqual(key, "") is true both when the
            // parameter is absent and when it is blank.
            return value.Equals( GetValue(key, this.Context) );
        }

        static public string GetValue(string key, InstallContext context)
        {
            string value = string.Empty;
            try
            {
                // Parameters returns null for an absent key, so ToString throws and the catch
                // turns that into an empty string.
                value =  context.Parameters[key].ToString();
            }
            catch (Exception ) {
                value = string.Empty;
            }
            return value;
        }

        static public bool Exists(string key, InstallContext context)
        {
            // A parameter passed with an empty value counts as not existing, the same as an absent
            // one.
            if ( string.IsNullOrEmpty(GetValue(key, context)) )
                return false; 
            return true;
        }

        static public void DumpStateContext(IDictionary state, InstallContext Context)
        {
            try
            {
                Context.LogMessage("-----------------");
                Context.LogMessage("savedState count : " + state.Count);
                Context.LogMessage("savedState values : " + state.Values.Count);
                Context.LogMessage("savedState keys : " + state.Keys.Count);

                // Each key is cast to string, so a non-string key throws and the outer catch
                // quietly ends the rest of the dump.
                foreach (string key in state.Keys)
                {
                    Context.LogMessage("savedState key["
                                            + key
                                            + "]= "
                                            + state[key]);
                }

                Context.LogMessage("-----------------");
                Context.LogMessage("Context Parameters");
                Context.LogMessage("Count : " + Context.Parameters.Count);
                Context.LogMessage("Keys : " + Context.Parameters.Keys.Count);
                Context.LogMessage("Values : " + Context.Parameters.Values.Count);

                foreach (string key in Context.Parameters.Keys)
                {
                    Context.LogMessage("ContextKey [" + key + "]=" + Context.Parameters[key]);
                }
            }
            catch { };
        }

        public void DumpStateContext()
        {
            try
            {
                DumpStateContext(this.stateSaver, Context);

                if (HasValueEqual("TUpgradeHostConfiguration", "true"))
                    Context.LogMessage("TUpgradeHostConfiguration=true");
                else
                    Context.LogMessage("TUpgradeHostConfiguration=false");
                // TConnectSystems is reported as on unless it holds some value other than true.
                // For example, an absent parameter logs "true or empty".
                if ((HasValueEqual("TConnectSystems", "") || HasValueEqual("TConnectSystems", "true")))
                    Context.LogMessage("TConnectSystems=true or empty");
                else
                    Context.LogMessage("TConnectSystems=false");
            }
            catch { }
        }
        #endregion
    }
}
