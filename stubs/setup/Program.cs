// Stand-in for the product's InstallShield update setup: records the arguments it was started
// with in setup-arguments.txt beside itself and installs nothing.
using System;
using System.IO;

static class Setup
{
    static int Main(string[] args)
    {
        string folder = Path.GetDirectoryName(typeof(Setup).Assembly.Location);
        File.AppendAllText(Path.Combine(folder, "setup-arguments.txt"), string.Join(" ", args) + Environment.NewLine);
        return 0;
    }
}
