/*
 * Parses the console's command line and runs at most one operation: the reproduce flow that
 * collects logs around a reproduced problem, printing an image file's version, or listing cluster
 * resources. Any exception from parsing or from the operation is caught below and reported as a
 * single console message.
 */
using System;
namespace DraleLin
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                SupportCmdLine cmdLine = new SupportCmdLine();
                cmdLine.ParseCmd(args);

                // A parse that throws skips every branch, and so does opHelp. In both cases nothing
                // runs.
                if (SupportOp.opReproduce == cmdLine.operation)
                {
                    SupportOperationCollectLogs collectLogs = new SupportOperationCollectLogs();
                    SupportOpContext opContext = new SupportOpContext();
                    // GetStateCaptures fills the list first, so the captures it configures come
                    // ahead of the five fixed steps appended after it.
                    SupportConfig.GetStateCaptures(ref opContext.requestedCollections);
                    opContext.requestedCollections.Add(new CaptureTicketState());
                    opContext.requestedCollections.Add(new CaptureCompressedLogs());
                    opContext.requestedCollections.Add(new CaptureLogCleanup());
                    opContext.requestedCollections.Add(new CaptureUploadedLogs());
                    opContext.requestedCollections.Add(new CaptureCompleteState());
                    // The support paths must be on the context before the flow starts, because the
                    // flow takes everything it needs from the context.
                    SupportConfig.GetSupportDirectory(ref opContext.supportPaths);
                    collectLogs.CollectLogsAndReproduceProblem(ref opContext);
                }
                else if (SupportOp.opVersion == cmdLine.operation)
                {
                    SupportConfig.GetImageFileVersion(cmdLine.imagePath, true);
                }
                else if(SupportOp.opClusterResource == cmdLine.operation)
                {
                    SupportConfig.GetClusterResources();
                }
            }
            catch (Exception e)
            {
                // Only the outer exception's message is shown; inner exceptions and the stack are
                // not printed.
                Console.WriteLine("\n\nUnexpected error running support console.\n\nDetails:{0}", e.Message);
            }
        }

    }
}
