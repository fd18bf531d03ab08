using System;
using System.IO;
using System.Reflection;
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
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(input ?? string.Empty));
            try
            {
                MethodInfo main = program.EntryPoint;
                main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
            return output.ToString();
        }
    }
}
