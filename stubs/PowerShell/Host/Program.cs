// Stand-in for Windows PowerShell 5.1: powershell.exe snapin.dll... [-Command "typed command"].
static class Program
{
    static int Main(string[] args)
    {
        return System.Management.Automation.Engine.RunHost(args);
    }
}
