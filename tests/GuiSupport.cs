/*
 * Gui drives WinForms dialogs through reflection and a polling timer, and FtpServer runs a local
 * FTP server where uploads from the tests land. Drive's timer fires inside whatever message loop
 * start opens, usually a modal dialog, so steps run on the UI thread while start is still blocked.
 * Only when start returns are the collected failures and the step count checked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// Acts on the dialogs a form opens, as a user would: a timer looks at the topmost window; a
    /// window named by the next step gets that step, and a message box is answered Yes or OK and
    /// its text kept.
    /// </summary>
    static class Gui
    {
        /// <summary>
        /// Returns the text of every message box shown, in order. Steps are used strictly in
        /// sequence: a window whose type name doesn't match the next step is left alone, so an
        /// unexpected dialog stalls the run until start returns, and the final assertion then
        /// reports the index of the step that never ran.
        /// </summary>
        public static List<string> Drive(Action start, params (string form, Action<Form> act)[] steps)
        {
            List<string> messages = new List<string>();
            List<Exception> failures = new List<Exception>();
            int next = 0;
            Form seen = null;
            // A WinForms timer ticks on the UI thread, and only while a message loop runs, which
            // start provides.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 150 };
            timer.Tick += (s, e) =>
            {
                // A window is acted on once it has stayed on top, enabled, for a tick.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // Two consecutive ticks must see the same top form, so a form has at least 150 ms
                // to finish opening before it is touched.
                bool stable = top == seen;
                seen = top;
                if (null == top || !top.Enabled || !stable || true.Equals(top.Tag))
                {
                    return;
                }
                string name = top.GetType().Name;
                if ("MessageBoxForm" == name)
                {
                    // Tag true marks a form as handled, so later ticks skip it while its answer or
                    // action is pending.
                    top.Tag = true;
                    messages.Add((string)Get(top, "msgbox_text"));
                    MessageBoxButtons buttons = (MessageBoxButtons)Get(top, "msgbox_buttons");
                    // Setting DialogResult closes the modal box. Every question, including removal
                    // confirmations, is answered Yes, and any other box OK.
                    top.DialogResult = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                }
                else if (next < steps.Length && steps[next].form == name)
                {
                    top.Tag = true;
                    // Deferred through BeginInvoke, so the step runs from the form's message queue
                    // after the tick handler has returned.
                    top.BeginInvoke((Action)(() =>
                    {
                        // The window may have opened another dialog in the meantime: then later.
                        top.Tag = null;
                        // Tag is cleared first so a later tick can retry if a dialog that opened
                        // in the meantime has taken the top; next advances only when the action
                        // really runs.
                        if (top.Enabled && top == Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible))
                        {
                            try
                            {
                                steps[next++].act(top);
                            }
                            catch (Exception failure)
                            {
                                // Failures, including failed assertions inside steps, are kept
                                // instead of being thrown into the message loop, and are reported
                                // once start has returned.
                                failures.Add(failure);
                            }
                        }
                    }));
                }
            };
            timer.Start();
            try
            {
                start();
            }
            finally
            {
                timer.Stop();
            }
            Assert.Empty(failures);
            Assert.True(next == steps.Length, "The window for step " + next + " did not open; messages: " + string.Join(" | ", messages));
            return messages;
        }

        public static object Get(object target, string field)
        {
            // Looks for a field of that name on the type and on each base type, public or not,
            // before falling back to a recursive search of child controls by Name. A field wins
            // over a control of the same name, and a target that is not a Control and has no such
            // field fails the cast.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (null != info)
                {
                    return info.GetValue(target);
                }
            }
            Control[] found = ((Control)target).Controls.Find(field, true);
            if (found.Length == 0)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            return found[0];
        }

        public static void Set(Form form, string control, string text)
        {
            ((Control)Get(form, control)).Text = text;
        }

        public static void Click(Form form, string button)
        {
            ((Button)Get(form, button)).PerformClick();
        }

        public static void Call(object target, string handler)
        {
            // Only non-public instance handlers are found; each gets a null sender and null event
            // arguments.
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { null, null });
        }
    }

    /// <summary>
    /// The support FTP server (Debian's pyftpdlib, anonymous write) that support-upload.example
    /// names.
    /// </summary>
    public class FtpServer : IDisposable
    {
        /// <summary>
        /// A fresh folder under the temp directory for each fixture, so uploads from earlier runs
        /// never show up.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
        readonly Process server;

        public FtpServer()
        {
            Directory.CreateDirectory(Path.Combine(Root, "pub"));
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 21 -w -d " + Root) { UseShellExecute = false, RedirectStandardError = true });
            Thread.Sleep(1000);
        }

        public void Dispose()
        {
            server.Kill();
        }
    }
}
