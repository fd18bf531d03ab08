using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// Runs a program's Main as its user would start it and returns what it printed.
    /// </summary>
    static class ProgramRunner
    {
        public static string Run(Assembly program, string input, params string[] args)
        {
            MethodInfo main = program.EntryPoint;
            return Console(input, () => main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args }));
        }

        /// <summary>
        /// Runs the action with the input typed at the console and returns what it printed.
        /// </summary>
        public static string Console(string input, Action run)
        {
            TextWriter oldOut = System.Console.Out;
            TextReader oldIn = System.Console.In;
            StringWriter output = new StringWriter();
            System.Console.SetOut(output);
            System.Console.SetIn(new StringReader(input ?? string.Empty));
            try
            {
                run();
            }
            finally
            {
                System.Console.SetOut(oldOut);
                System.Console.SetIn(oldIn);
            }
            return output.ToString();
        }
    }

    /// <summary>
    /// The stand-in storage array on https://127.0.0.1:443 (also array1.example), started once for
    /// the tests that talk to it, with the state in stubs/array/state.json.
    /// </summary>
    public class ArrayStub : IDisposable
    {
        public const string User = "admin", Password = "array-secret", Guid = "600144f0-aaaa-4000-8000-000000000001";
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ArrayStub).Assembly.Location), "..", ".."));
        /// <summary>
        /// The update images, their signers' PFX files and the array's state.
        /// </summary>
        public static readonly string Images = Path.Combine(Path.GetTempPath(), "mivenor-update-images");
        readonly Process array;

        public ArrayStub() : this("127.0.0.1", null)
        {
        }

        /// <summary>
        /// An array stand-in on the address's port 443 with the state given, or with the update
        /// images' state.
        /// </summary>
        protected ArrayStub(string address, string state)
        {
            string certificates = Path.Combine(Path.GetTempPath(), "mivenor-array-cert");
            Process.Start("bash", string.Format("\"{0}/stubs/array/make-cert.sh\" \"{1}\"", Root, certificates)).WaitForExit();
            if (null == state)
            {
                Process.Start("bash", string.Format("\"{0}/stubs/setup/make-image.sh\" \"{1}\"", Root, Images)).WaitForExit();
                state = Path.Combine(Images, "state.json");
            }
            array = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}/bin/array/ArrayStub.dll\" --state \"{2}\" --urls https://{3}:443 --cert \"{1}/server.pfx\"", Root, certificates, state, address)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient(address, 443).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new Exception("The stand-in storage array did not start");
        }

        public void Dispose()
        {
            if (!array.HasExited)
            {
                array.Kill();
            }
        }
    }

    [CollectionDefinition("array")]
    public class ArrayCollection : ICollectionFixture<ArrayStub>
    {
    }

    /// <summary>
    /// Types commands into the PowerShell stand-in host with a snap-in loaded.
    /// </summary>
    static class PowerShell
    {
        /// <summary>
        /// Runs the host as its own process, for a cmdlet that ends the PowerShell session. What the
        /// test wrote to the registry is flushed first, so that the process reads it.
        /// </summary>
        public static string RunProcess(string snapIn, string command, string answers, params string[] flushKeys)
        {
            foreach (string key in flushKeys)
            {
                using (Microsoft.Win32.RegistryKey open = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    open.Flush();
                }
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}/bin/powershell.exe\" \"{0}/bin/{1}\" -Command {2}", ArrayStub.Root, snapIn, command))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            };
            Process host = Process.Start(start);
            host.StandardInput.Write(answers);
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }

        public static string Run(string snapIn, string command, string answers = "")
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(PowerShell).Assembly.Location), snapIn);
            return ProgramRunner.Console(answers, () => System.Management.Automation.Engine.RunHost(new[] { path, "-Command", command }));
        }
    }
}
