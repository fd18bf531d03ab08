using System;
using System.Collections.Generic;

namespace DraleLin
{
    /// <summary>
    ///   This derived class from SupportOperationPrompts is to allow
    ///   the user to collect logs and system information into 
    ///   a specified output directory and also to save it in a 
    ///   compressed zip file. Later this compressed file can be 
    ///   uploaded into the customer support directory.
    /// </summary>
    /// 
    public class SupportOperationCollectLogs : SupportOperationPrompts
    {
        /// <summary>
        ///   Prompt the user for the ticket number and problem description.
        ///   Then run all associated scripts to gather log and machine-state
        ///   data.
        /// </summary>
        public void CollectLogs(ref SupportOpContext opContext,
                                bool problemReproduction)
        {
            List<ICaptureState> captureStates;
            captureStates = new List<ICaptureState>();

            if (opContext.acceptInput) {
                PromptForCustomerTicket(ref opContext);
            }

            // Capture states come from configuration, but a state runs only if IsDataCollected is
            // true and its ShortName matches an entry in opContext.requestedCollections.
            SupportConfig.GetStateCaptures(ref captureStates);

            foreach (ICaptureState captureS in captureStates) {
                if (!captureS.IsDataCollected()) {
                    continue;
                }
                // The match is by ShortName only. If two requested entries share a ShortName, the
                // state is prepared twice; if none match, it is skipped without notice.
                foreach(ICaptureState requested in opContext.requestedCollections) {
                    if (requested.ShortName != captureS.ShortName) {
                        continue;
                    }
                    captureS.PrepareCapture(ref opContext);
                }
            }

            // Without interactive input the prompt is skipped and collection goes ahead as if the
            // user had answered YES. The second repro pass relies on this.
            string response = "YES";
            if (opContext.acceptInput) {
                if (problemReproduction)
                    response = PromptToGatherReproSystemInfo(ref opContext);
                else
                    response = PromptToGatherSystemInfo(ref opContext);
            }

            // Only QUIT cancels. Any other answer from the gather prompts lets collection
            // continue.
            if( "QUIT" == response ) {
                throw new System.Exception("User has canceled the support operation");
            }

            // Every matching state is prepared before any is captured. This lets preparation, such
            // as writing scripts, finish before the user confirms and before capture starts.
            foreach (ICaptureState captureS in captureStates) {
                if (!captureS.IsDataCollected()) {
                    continue;
                }
                foreach(ICaptureState requested in opContext.requestedCollections) {
                    if (requested.ShortName != captureS.ShortName) {
                        continue;
                    }
                    // The result of CaptureState is ignored here, so one failed collection does
                    // not stop the others.
                    captureS.CaptureState(ref opContext);
                }
            }
        }


        /// <summary>
        ///   This function will collect all default log and state information.
        ///   Then it will compress this data into a single zip file. 
        ///   
        ///   Then it will prompt the user if they would like to upload this
        ///   file to the remote customer support site. If the user approves 
        ///   it will automatically upload the file, remove the compressed file 
        ///   and return true on success.
        ///   
        ///   It will return false if the user does not agree to upload the file.
        ///   
        ///   This function requests a confirmationbefore the data is collected
        ///   to ensure that the proper customer ticket information is 
        ///   specified along with a problem description.
        /// </summary>
        public bool CollectLogsToUpload(ref SupportOpContext opContext)
        {
            // A QUIT during collection throws from CollectLogs. In that case nothing is compressed
            // or uploaded.
            CollectLogs(ref opContext, problemReproduction:false);

            CompressLogs(ref opContext);

            return UploadLogs(ref opContext);
        }

        /// <summary>
        ///   This function will collect all default log and state information
        ///   and then it will compress this data into a single zip file. 
        ///
        ///   It differs from CollectLogsToUplaod in that it will not upload the 
        ///   resulting compressed file.
        /// </summary>
        public void CollectCompressedLogs(ref SupportOpContext opContext)
        {
            CollectLogs(ref opContext, problemReproduction:false);

            CompressLogs(ref opContext);
        }

        /// <summary>
        ///   Compress all the collected log, os and other logs into
        ///   a single zip file.
        /// </summary>
        public void CompressLogs(ref SupportOpContext opContext)
        {
            string response = string.Empty;
            // The file path and name are cleared first, so a later step never sees a name left
            // over from an earlier run in the same context.
            opContext.compressedFilePath = string.Empty;
            opContext.compressedFileName = string.Empty;

            List<ICaptureState> captureStates;
            captureStates = new List<ICaptureState>();

            CaptureCompressedLogs compressLogs = new CaptureCompressedLogs();
            CaptureLogCleanup     cleanupLogs  = new CaptureLogCleanup();

            // These states run in list order: ticket summary, then compression, then cleanup. The
            // summary script has to exist before compression so that it ends up in the archive.
            captureStates.Add(new CaptureTicketState());
            captureStates.Add(compressLogs);
            captureStates.Add(cleanupLogs);

            foreach (ICaptureState captureS in captureStates) {
                foreach(ICaptureState requested in opContext.requestedCollections) {
                    if (requested.ShortName != captureS.ShortName) {
                        continue;
                    }

                    captureS.PrepareCapture(ref opContext);

                    // Only a compression failure is fatal here. A failed ticket summary or cleanup
                    // is ignored.
                    if (false == captureS.CaptureState(ref opContext)) {
                        if( compressLogs.ShortName == captureS.ShortName ) {
                            throw new System.Exception("Failed to compress logs and script output. " +
                                                     "Can't continue the cleanup and upload process.");
                        }
                    }
                }
            }
        }

        /// <summary>
        ///    Prompt the user for confirmation to upload the compressed log
        ///    file to the support server.
        /// </summary>
        public bool UploadLogs(ref SupportOpContext opContext)
        {
            string response = PromptToUploadLogs(ref opContext);
            // Any answer other than YES, including SKIP and NO, keeps the local archive and prints
            // its path so it can be sent later.
            if ("YES" != response) {
                opContext.progress.ShowProgressMessage("");
                opContext.progress.ShowProgressMessage("User skipped the upload of the compressed data logs collected");
                opContext.progress.ShowProgressMessage("Please upload or email to customer support later.");
                opContext.progress.ShowProgressMessage("");
                opContext.progress.ShowProgressMessage("");
                opContext.progress.ShowProgressMessage("Compressed collected data file:");
                opContext.progress.ShowProgressMessage(string.Format("  {0}", opContext.compressedFilePath));
                opContext.uploadLogs = false;
                return false;
            }

            List<ICaptureState> captureStates;
            captureStates = new List<ICaptureState>();

            CaptureUploadedLogs uploadLogs = new CaptureUploadedLogs();

            // The complete state runs after the upload even when the upload returned false, as
            // long as it is requested.
            captureStates.Add(uploadLogs);
            captureStates.Add(new CaptureCompleteState());

            foreach (ICaptureState captureS in captureStates) {
                foreach(ICaptureState requested in opContext.requestedCollections) {
                    if (requested.ShortName != captureS.ShortName) {
                        continue;
                    }
                    captureS.PrepareCapture(ref opContext);

                    if (false == captureS.CaptureState(ref opContext)) {
                        // A failed upload throws, so callers receive an exception rather than
                        // false. False is returned only when the user skips.
                        if (uploadLogs.ShortName == captureS.ShortName) {
                            throw new System.Exception("Failed to upload logs.");
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        ///   This function collects all sorts of valueable log and machine state
        ///   information prior to reproducing an issue. After the gathering of
        ///   this data is complete, the user is allowed to introduce a fault in
        ///   the target system. The intent is to reproduce some problem while
        ///   catpturing system logs
        ///     
        ///   This is a 3 step process to ensure that sufficient data is captured
        ///   before the problem is reproduced. After the problem is reproduced
        ///   the function pauses to ensure the data is captured before gathering
        ///   all the logs.
        /// 
        ///   To make sure the issue being seen is reproduced the VSS and 
        ///   DP Service tracing logging is enabled prior to reproducing the 
        ///   issue and then disabled after the issue is reproduced and the 
        ///   collected log files are gathered.
        /// </summary>
        public void CollectLogsAndReproduceProblem(ref SupportOpContext opContext)
        {
            string response = string.Empty;

            //
            // 1. Gather all initial data
            //
            CollectLogs(ref opContext, problemReproduction:true);

            //
            // 2. Reproduce the problem
            //
            response = ReproduceProblem(ref opContext);

            // Collect the remaining logs, etc
            if ("SKIP" != response) {
                // A new time tag keeps the second collection from overwriting the output of the
                // first pass.
                opContext.timeTag = SupportConfig.GenerateTimeTag();
                // Input is turned off so the second pass does not ask for the ticket again and
                // answers YES automatically. The flag stays false on the context afterwards.
                opContext.acceptInput = false;
                CollectLogs(ref opContext, problemReproduction:true);
            }

            //
            // Combine all data into a compressed file
            //
            CompressLogs(ref opContext);

            //
            // Upload to customer support server
            //
            UploadLogs(ref opContext);
        }

        /// <summary>
        ///   Given an active storage system object prompt the user
        ///   for confirmation to proceed with problem reproduction.
        ///   If they decide to proceed, turn on VSS and TDP service 
        ///   tracing asking for immediate capture after all are enabled.
        /// </summary>
        public string ReproduceProblem(ref SupportOpContext opContext)
        {
            List<ICaptureState> captureStates;
            ICaptureState captureS;
            string response;

            //
            // 1. Pause to let the user reproduce the issue
            //
            response = PromptToStartReproductionPrepare(ref opContext);

            // QUIT throws. SKIP or NO returns SKIP, so the caller leaves out the second collection
            // pass.
            if (response == "QUIT") {
                throw new System.Exception("User has canceled the customer support reproduction.");
            }
            else if (response == "SKIP" || response == "NO") {
                opContext.progress.ShowProgressMessage("User has skipped the reproduction phase");
                return "SKIP";

            }

            //
            // 2. Prepare all scripts and environment for repro capture
            //
            try {
                captureStates = new List<ICaptureState>();
                captureStates.Add(new StartVssTdpTracingPhase());

                foreach (ICaptureState capture in captureStates) {
                    captureS = capture;
                    captureS.PrepareCapture(ref opContext);
                }

                //
                // 3. Start tracing of VSS and Data Protection 
                //      services: (VSS, TDPS), then prompt.
                //
                foreach (ICaptureState capture in captureStates) {
                    captureS = capture;
                    captureS.CaptureState(ref opContext);
                }
            }
            catch(System.Exception e) {
                opContext.progress.PromptErrorMessageBox("Failed to start VSS-DPS tracing, skipping reproduction phase.",
                                                         e.Message);
                return "SKIP";
            }

            //
            // 4. Once the tracing is enabled, capture a repro log snapshot
            //
            opContext.progress.ShowProgressMessage("  ");
            opContext.progress.ShowProgressMessage("  Please now reproduce the issue you have been seeing ...");
            opContext.progress.ShowProgressMessage("  ");
            // Returns YES when the problem was reproduced, NO when it was not, or QUIT. This
            // answer decides which capture states run next.
            String skipReproduce = PromptToStartReproducing(ref opContext);

            //
            // 5. once the repro is complete disable tracing and collect the logs
            //
            // 6. Prepare all scripts and environment for repro capture
            //
            try {

                // The repro tracing state is added every time, even on QUIT, so tracing that was
                // started is always handled before the method throws.
                captureStates = new List<ICaptureState>();
                captureStates.Add(new CaptureVssTdpReproTracing());
                // The TDPS state capture is left out when the user quit.
                if ("QUIT" != skipReproduce) {
                    captureStates.Add(new CaptureTdpsState());
                }

                foreach (ICaptureState capture in captureStates) {
                    captureS = capture;
                    captureS.PrepareCapture(ref opContext);
                }

                //
                // 7. Capture the VSS and TDP logs
                //
                foreach (ICaptureState capture in captureStates) {
                    captureS = capture;
                    captureS.CaptureState(ref opContext);
                }

            }
            catch(System.Exception ) {
                throw;
            }

            // The quit is raised only after the tracing states above have run.
            if (skipReproduce == "QUIT") {
                throw new System.Exception("User has canceled the customer support reproduction.");
            }

            return "YES";
        }

        /// <summary>
        ///   Wait for the user to reproduce the issue and confirm
        ///   whether the problem was reproduced.
        /// </summary>
        public override string PromptToStartReproducing( ref SupportOpContext opContext)
        {
            SupportPaths supportPaths = opContext.supportPaths;
            string response = string.Empty;
            string stopCapture = string.Empty;

            bool keepChecking = false;
            // The prompt repeats until the user chooses QUIT or confirms that the problem was
            // reproduced. Answering N to the second question shows the prompt again.
            do {
                Console.Clear();
                Console.WriteLine("----------------------------------------------------------------");
                Console.WriteLine("");
                Console.WriteLine("  VSS and DPS tracing was successfully started.");
                Console.WriteLine("");
                Console.WriteLine("  Please reproduce the issue you have been seeing ...");
                Console.WriteLine("");
                Console.WriteLine("----------------------------------------------------------------");
                Console.WriteLine("");
                Console.WriteLine("  When you are done reproducing the issue, press:");
                Console.WriteLine("       Y [YES]  - to continue the collection of the reproduced state");
                Console.WriteLine("       Q [QUIT] - to quit this support application");
                Console.WriteLine("");
                Console.WriteLine("  Have you finished reproducing the issue?, Press (Y=continue,Q=quit):");

                response = SupportConfig.ReadConsole(new string[] { 
                                                        "Y","YES",
                                                        "Q","QUIT"
                                                    }, "  ");

                if (response == "YES") {
                    Console.WriteLine("");
                    Console.WriteLine("  Have you reproduced the problem? Press (Y=yes,N=no):");
                    Console.WriteLine("");
                    stopCapture = SupportConfig.ReadConsole(new string[] { 
                                                                "Y","YES",
                                                                "N","NO"
                                                            }, "  ");
                    if (stopCapture != "YES") {
                        response = "NO";
                    }
                }

                // The loop ends on QUIT, or on YES once the user confirms the reproduction.
                keepChecking = ("QUIT" != response &&
                                "YES"  != response);
            }
            while (keepChecking);

            // YES or QUIT; the caller cancels on QUIT.
            return response;
        }

        /// <summary>
        ///   Prompt the user for confirmation to upload the generated
        ///   compressed log data to the customer support ftp site
        /// </summary>
        public override string PromptToUploadLogs(ref SupportOpContext opContext)
        {
            SupportPaths supportPaths = opContext.supportPaths;

            Console.Clear();
            Console.WriteLine("  Would you like to upload (send) the compressed log file to support:");
            Console.WriteLine("    file: {0}", opContext.compressedFileName);
            Console.WriteLine("    ");
            Console.WriteLine("");
            Console.WriteLine("");
            Console.WriteLine("  To upload the file, Press (Y=yes,N=skip upload):");

            return SupportConfig.ReadConsole(new string[] { 
                                                        "YES","Y",
                                                        "SKIP","S",
                                                        "NO","N"
                                                    }, "  ");
        }

        /// <summary>
        ///   Prompt the user with details of what will happen
        ///   once they continue with VSS service and tdp service
        ///   tracing.
        /// </summary>
        public override string PromptToStartReproductionPrepare( ref SupportOpContext opContext)
        {
            SupportPaths supportPaths = opContext.supportPaths;

            Console.Clear();
            Console.WriteLine("  This phase will:"); 
            Console.WriteLine("");
            Console.WriteLine("    1. Guide you through reproducing the problem.");
            Console.WriteLine("    2. Start the Microsoft Volume Shadow Copy tracing.");
            Console.WriteLine("    3. Start the IntelliFlash Data Protection Services tracing.");
            Console.WriteLine("    4. Pause this support operation.");
            Console.WriteLine("    5. Prompt you to reproduce the problem.");
            Console.WriteLine("    6. While you reproduce the problem this support application will wait");
            Console.WriteLine("    7. After the problem is reproduced please press specified key to continue");
            Console.WriteLine("    8. Then it will gather the log data into a compressed file");
            Console.WriteLine("    9. Lastly it will send the compressed log data file to support");
            Console.WriteLine("");
            Console.WriteLine("  Would you like to continue with this reproduction process?");
            Console.WriteLine("  Press (Y=continue,S=skip,Q=quit):");

            return SupportConfig.ReadConsole(new string[] { 
                                                        "YES","Y",
                                                        "QUIT","Q",
                                                        "SKIP","S"
                                            }, "  ");
        }

        /// <summary>
        ///   Prompt the user with requests for the customer support ticket, 
        ///   the customer company name, and a short error description. 
        /// </summary>
        public override string PromptForCustomerTicket(ref SupportOpContext opContextOut)
        {
            // All three fields are asked for again until SupportConfig.IsValidCustomerTicket
            // accepts the context.
            do {
                Console.Clear();
                Console.WriteLine("  Please enter the customer support ticket number (e.g. 10234 or Q to quit):");
                // DIGITS appears to restrict the ticket to digits. The upload step depends on this
                // because it converts the ticket to an integer.
                opContextOut.supportTicket = SupportConfig.ReadConsole(new string[] { 
                                                                       "Q","QUIT",
                                                                       "DIGITS"
                                                        }, "  ");

                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("  Please enter your company name (e.g. Acme Co. or Q to quit):");
                opContextOut.companyName = SupportConfig.ReadConsole(new string[] { 
                                                                        "Q","QUIT",
                                                                        "*"
                                                        }, "  ");

                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("  Please enter a short description of the problem (e.g. 'fails to snapshot' or Q to quit):");
                // The description prompt lists an empty string as an accepted answer, while the
                // company name prompt does not.
                opContextOut.problemDescription = SupportConfig.ReadConsole(new string[] { 
                                                                             "Q","QUIT",
                                                                             "", "*"
                                                            }, "  ");

            } while (!SupportConfig.IsValidCustomerTicket(ref opContextOut));

            // The return value carries no information. The ticket details are returned through the
            // ref context.
            return string.Empty;
        }

        /// <summary>
        ///   Ask if the user wants to continue the collection of host system data
        /// </summary>
        public override string PromptToGatherSystemInfo(ref SupportOpContext opContext)
        {
            Console.Clear();
            Console.WriteLine("");
            Console.WriteLine("");
            Console.WriteLine("For proper investigation logs and host machine data needs to be collected.");
            Console.WriteLine(" Scripts to gather this data will now be run in the directory:");
            Console.WriteLine(" {0}", opContext.supportPaths.basePathDir);
            Console.WriteLine("");
            Console.WriteLine("  Please enter Y=yes  - when you are ready to gather the data or");
            Console.WriteLine("               Q=quit - to exit this process");

            return SupportConfig.ReadConsole(new string[] { 
                                                        "Y","YES",
                                                        "Q","QUIT"
                                                    }, "  ");
        }

        /// <summary>
        ///   Ask if the user wants to continue the collection of host system data
        /// </summary>
        public override string PromptToGatherReproSystemInfo(ref SupportOpContext opContext)
        {
            Console.Clear();
            Console.WriteLine("");
            Console.WriteLine("Prior to problem reproduction initial logs and");
            Console.WriteLine("  machine state data must be gathered.");
            Console.WriteLine("  Scripts to gather this data will now be run in the directory:");
            Console.WriteLine("  {0}", opContext.supportPaths.basePathDir);
            Console.WriteLine("");
            Console.WriteLine("  After this data is gathered you will be prompted to reproduce the problem.");
            Console.WriteLine("");
            Console.WriteLine("  Would you like to continue with these steps?");
            Console.WriteLine("  Press (Y=yes, Q=quit):");

            return SupportConfig.ReadConsole(new string[] { 
                                                        "Y","YES",
                                                        "Q","QUIT"
                                                    }, "  ");
        }

    } // class SupportOperationCollect
} // namespace DraleLin
