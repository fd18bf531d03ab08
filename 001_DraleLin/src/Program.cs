using System;
namespace DraleLin
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                SupportCmdLine SCL = new SupportCmdLine();
                SCL.ParseCmd(args);

                // A parse that throws skips every branch, and so does an operation of none. In
                // both cases nothing runs.
                if (SupportOp.opReproduce == SCL.operation)
                {
                    SupportOperationCollectLogs SACL = new SupportOperationCollectLogs();
                    SupportOpContext SOC = new SupportOpContext();
                    // Configured state captures come first. The fixed steps follow in this exact
                    // order: ticket state, compression, cleanup, upload, then the final state.
                    SupportConfig.GetStateCaptures(ref SOC.requestedCollections);
                    SOC.requestedCollections.Add(new CaptureTicketState());
                    SOC.requestedCollections.Add(new CaptureCompressedLogs());
                    SOC.requestedCollections.Add(new CaptureLogCleanup());
                    SOC.requestedCollections.Add(new CaptureUploadedLogs());
                    SOC.requestedCollections.Add(new CaptureCompleteState());
                    SupportConfig.GetSupportDirectory(ref SOC.supportPaths);
                    SACL.CollectLogsAndReproduceProblem(ref SOC);
                }
                else if (SupportOp.opVersion == SCL.operation)
                {
                    SupportConfig.GetImageFileVersion(SCL.imagePath, true);
                }
                else if(SupportOp.opClusterResource == SCL.operation)
                {
                    SupportConfig.GetClusterResources();
                }
            }
            catch (Exception e)
            {
                // Any failure ends the run with a console message only. The exception is not
                // rethrown.
                Console.WriteLine("\n\nUnexpected error running support console.\n\nDetails:{0}", e.Message);
            }
        }

    }
}
