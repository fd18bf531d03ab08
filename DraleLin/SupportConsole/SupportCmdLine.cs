using System;


namespace DraleLin
{

    public class SupportCmdLine
    {
        /// <summary>
        /// Any successful parse replaces this default, because every argument either sets an
        /// operation or throws.
        /// </summary>
        public SupportOp operation = SupportOp.opReproduce;
        /// <summary>
        /// Only the version switch sets this, from the argument that follows it.
        /// </summary>
        public string imagePath = string.Empty;
        /// <summary>
        /// ShowUsage also reads these static names, which stay empty until SetThisAppFilename runs;
        /// ParseCmd calls it first.
        /// </summary>
        public static string thisAppFilename = string.Empty;
        public static string thisApp = string.Empty;

        /// <summary>
        /// Display the usage of this application.
        /// </summary>
        public void ShowUsage()
        {
            Console.WriteLine("");
            Console.WriteLine(string.Format("{0} - perform support tasks from command line or console", thisAppFilename));
            Console.WriteLine("");
            Console.WriteLine("Usage:");
            Console.WriteLine("  -version file-path = get the file version information of path");
            Console.WriteLine("  -reproduce = reproduce the customer issue, collect the logs and upload them");
            Console.WriteLine("  -clusterResource = gather information about the cluster resources");
            Console.WriteLine("  -? = this help information");
            Console.WriteLine("");
        }

        /// <summary>
        /// Sets fallback names before the reflection lookup, so if the lookup throws, the swallowed
        /// exception still leaves usable names. Otherwise the running module's path supplies both,
        /// e.g. tools/Support.exe gives "Support" and the full path.
        /// </summary>
        public static string SetThisAppFilename()
        {
            try
            {
                thisAppFilename = "supportConsole";
                thisApp = "supportConsole.exe";

                string appFile = System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName;

                thisAppFilename = System.IO.Path.GetFileNameWithoutExtension(appFile);
                thisApp = appFile;
            }
            catch { }

            return thisAppFilename;
        }

        /// <summary>
        /// Parses the command line.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>SupportCommandLine.</returns>
        public SupportCmdLine ParseCmd(string[] args)
        {
            try
            {
                SetThisAppFilename();

                // With no arguments, the usage text is printed before the error is raised.
                if (args.Length <= 0)
                {
                    ShowUsage();
                    throw new Exception("At least one parameter is required.");
                }

                // firstRun is never cleared, so every argument, not just the first, must start
                // with '-' or '/'.
                bool firstRun = true;
                int i = 0;
                string sArg;
                // Go through the command line and set the arguments
                for (i = 0; i < args.Length; i++)
                {
                    sArg = args[i].ToUpper();

                    // Used to fall into the default case and catch this error.
                    char cCase = 'Z';
                    int nCasePos = 0;

                    if (firstRun == true)
                    {
                        // An empty argument fails this index and surfaces as the wrapped error
                        // below.
                        if (sArg[0] == '-' || sArg[0] == '/')
                        {
                            nCasePos++;
                        }
                        else
                        {
                            throw new Exception("Missing switch or slash parameter prefix");
                        }
                        // Only the letter after the prefix is read, and the input was upper-cased,
                        // so "-reproduce", "/R" and "-rx" all reach the same case.
                        cCase = sArg[nCasePos];
                    }


                    switch (cCase)
                    {
                        // When several switches are given, the last one decides the operation,
                        // e.g. "-v file -r" ends as opReproduce with imagePath still set.
                        case 'R':
                            operation = SupportOp.opReproduce;
                            break;

                        case 'V':
                            operation = SupportOp.opVersion;
                            if (i + 1 >= args.Length)
                            {
                                throw new Exception("Missing file path parameter");
                            }
                            // The pre-increment consumes the path, so the loop never checks it for
                            // a prefix.
                            imagePath = args[++i];
                            break;

                        case 'C':
                            operation = SupportOp.opClusterResource;
                            break;

                        case '?':
                        case 'H':
                            ShowUsage();
                            // opHelp makes Main skip every operation, so "-?" only prints help.
                            this.operation = SupportOp.opHelp;
                            break;

                        default:
                            throw new Exception("Unknown paramter passed");
                    }
                }


            }
            catch (Exception ex)
            {
                // Every failure, including the no-argument case, is rethrown as a plain Exception
                // that carries only the original message.
                throw new Exception(string.Format("Error detected parsing parameters, error:{0}", ex.Message));
            }

            // Returns the same instance, so callers read operation and imagePath from the result.
            return this;
        }
    }
}
