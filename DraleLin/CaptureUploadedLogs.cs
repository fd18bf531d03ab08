/*
 * Uploads the compressed support zip to an anonymous FTP site, as the upload step of a support
 * run. PrepareCapture does nothing, so CaptureState does all the work. It first checks the
 * compressed file name through SupportConfig.ParseCompressedFile. It then builds a bucket
 * directory from the ticket number, creates that directory and the ticket directory inside it,
 * uploads the file, and deletes the local copy. Because IsDataCollected returns false, CollectLogs
 * skips this state, and it runs only from the list that UploadLogs builds.
 */
using System;
using System.Net;
using System.IO;
using System.Timers;

namespace DraleLin
{
    /// <summary>
    ///   Upload the compressed logs, scripts and system info zip file
    ///   with a customer support tag to the customer support ftp site.
    /// </summary>
    public class CaptureUploadedLogs : ICaptureState
    {
        public bool IsLastToRun { get; set; }

        /// <summary>
        ///   ToString Operator
        /// </summary>
        public override string ToString()
        {
            return this.ShortName;
        }

        /// <summary>
        ///   Description to describe this data capture object
        /// </summary>
        public string Description
        {
            get
            {
                return "Upload compressed zip file to customer support";
            }
        }

        /// <summary>
        ///   Short name to list through the UI or support menus
        /// </summary>
        public string ShortName
        {
            get
            {
                // UploadLogs selects this step by comparing ShortName with the entries in
                // opContext.requestedCollections, so changing this text changes which requests
                // match it.
                return "Upload compressed file";
            }
        }

        /// <summary>
        ///   Indicate that no data has been collected from the target system 
        ///   and we need to collect all the necessary files.
        /// </summary>
        public bool IsDataCollected()
        {
            // CollectLogs skips any state that returns false here, so it never prepares or runs
            // this upload step.
            return false;
        }

        /// <summary>
        ///   Nothing to prepare, the logs are uploaded on capture.
        /// </summary>
        public void 
        PrepareCapture(ref SupportOpContext context)
        {
        }

        /// <summary>
        ///   Upload the compressed log file and remove the local copy.
        /// </summary>
        public bool
        CaptureState(ref SupportOpContext opContext)
        {
            string output = string.Empty;
            bool   status = false;

            try
            {
                // The current time is only a starting value, passed by reference to
                // ParseCompressedFile.
                DateTime timeNow = DateTime.Now;

                SupportConfig.ShowProgressTaskStart(ref opContext.progress,
                                                    this.Description);

                SupportPaths supportPaths = opContext.supportPaths;

                // Sanity check that we have file data parsed

                if (!SupportConfig.ParseCompressedFile( ref opContext, ref timeNow))
                {
                    // A failed parse returns false without an exception; UploadLogs turns that
                    // false into its "Failed to upload logs." exception.
                    opContext.progress.ShowProgressMessage("Invalid compressed log file name detected.");
                    return false;
                }

                // Verify a few things before uploading a new file
                if(string.IsNullOrEmpty(opContext.companyTag) ||
                   string.IsNullOrEmpty(opContext.supportTicket)) {
                    // This exception is caught by the catch at the end of this method, which shows
                    // it in a message box and leaves status false.
                    throw new System.Exception("Missing company name or customer support " +
                                                "ticket in upload path or compressed file format. " +
                                                "Unsupported file format.");
                }


                // create a 1k folder so that this target folder will be fast enough
                int targetTicketDir = System.Convert.ToInt32(opContext.supportTicket);
                // Rounds the ticket down to its thousand, e.g. ticket 10234 gives 10234 - 234 =
                // 10000. Convert.ToInt32 throws on a non-numeric or out-of-range ticket, and the
                // outer catch handles that.
                int targetTicketKDir = targetTicketDir - targetTicketDir % 1000;

                string targetFtp = "support-upload.example";
                string upload=String.Format("ftp://{0}/pub/{1}/{2}/{3}",
                                                    targetFtp,
                                                    targetTicketKDir.ToString(),
                                                    opContext.supportTicket,
                                                    opContext.compressedFileName);

                string targetTicketUploadDir = String.Format("ftp://{0}/pub/{1}/{2}",
                                                             targetFtp,
                                                             targetTicketKDir.ToString(),
                                                             opContext.supportTicket);
                string target1kBraketUploadDir = String.Format("ftp://{0}/pub/{1}",
                                                             targetFtp,
                                                             targetTicketKDir.ToString());


                // The bucket directory is created before the ticket directory inside it, and the
                // upload is tried only after both calls return true.
                if (CreateFtpDirectory( ref opContext.progress,
                                        target1kBraketUploadDir,
                                        opContext.contactEmail) == true) {

                    if (CreateFtpDirectory( ref opContext.progress,
                                            targetTicketUploadDir,
                                            opContext.contactEmail) == true) {
                        if (UploadFtpFile( ref opContext.progress, 
                                            opContext.compressedFilePath,
                                            upload, opContext.contactEmail) == true) {
                            // The local file is deleted only after a successful upload. A failed
                            // delete is ignored, and status is still set to true.
                            try {
                                FileInfo compressedFile;
                                compressedFile = new FileInfo(opContext.compressedFilePath);
                                compressedFile.Delete();

                                opContext.progress.ShowProgressMessage("");
                                output = String.Format("Removed temporary compressed file:\n {0}" +
                                                        "\n from local hard drive",
                                                        opContext.compressedFilePath);
                                opContext.progress.ShowProgressMessage(output);
                            }
                            catch {
                                //
                                // Failure to delete the temporary directory isn't to be worried about
                                //
                            }
                            // Reached only when both directory calls and the upload returned true;
                            // every other path returns false.
                            status = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Handles any exception from parsing, the ticket check, the number conversion or
                // the FTP helpers. The file name and error are shown in a message box, and the
                // error text is also written to the progress output.
                output = String.Format("Failed to upload compressed file: {0}\n\nError: {1}",
                                       opContext.compressedFileName,
                                       ex.Message);
                opContext.progress.PromptMessageBox(output);
                opContext.progress.ShowProgressMessage(ex.Message);
            }
            return status;
        }

        /// <summary>
        ///   Create a new directory in the remote ftp server
        /// </summary>
        public bool CreateFtpDirectory(ref ISupportProgress progress,
                                       string uploadUrlDir,
                                       string contactEmail)
        {
            // ret is never set to false, so CaptureState goes on to the next step even when the
            // directory request throws.
            bool ret = true;
            string output = string.Empty;

            try {
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(uploadUrlDir);
                reqFTP.Credentials = new NetworkCredential("anonymous", contactEmail);
                reqFTP.UseBinary = true;
                reqFTP.UsePassive = true;
                reqFTP.KeepAlive = true;
                reqFTP.Method = WebRequestMethods.Ftp.MakeDirectory;
                // GetResponse sends the MakeDirectory command. The response carries nothing else
                // needed here, so it is closed at once.
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
                reqFTP = null;

                progress.ShowProgressMessage(string.Empty);
                output = String.Format("Created upload directory: {0}", uploadUrlDir);
                progress.ShowProgressMessage(output);
            }
            catch(Exception ex) {
                // The exception is only reported as progress text and is not passed on to the
                // caller.
                output = String.Format("Failed to create ftp upload target directory '{0}'",
                                        uploadUrlDir);
                progress.ShowProgressMessage(output);
                progress.ShowProgressMessage(ex.Message);
            }
            return ret;
        }

        /// <summary>
        ///   Upload the specified file into the ftp support site
        /// </summary>
        public bool UploadFtpFile(ref ISupportProgress progress,
                                  string fileName,
                                  string uploadUrl,
                                  string contactEmail)
        {
            // ret becomes true only after the server's reply to the upload has been read.
            bool   ret = false;
            string output = string.Empty;
            Stream requestStream = null;
            FileStream fs = null;
            FtpWebResponse response = null;

            try {
                progress.ShowProgressMessage(String.Format("Uploading file: {0}", 
                                                            fileName));

                // Setting Proxy to null sends the request directly, without any default proxy.
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(uploadUrl);
                reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
                reqFTP.Credentials = new NetworkCredential("anonymous", contactEmail);
                reqFTP.KeepAlive = true;
                reqFTP.UsePassive = true;
                reqFTP.UseBinary = true;
                reqFTP.Proxy = null;

                // The request stream is opened before the local file. If File.Open then throws,
                // the finally block still closes the stream.
                requestStream = reqFTP.GetRequestStream();
                fs = File.Open(fileName, FileMode.Open);

                // The file is sent in 1,024-byte chunks until Read returns 0, so an empty file
                // sends no data and never steps the progress bar.
                byte[] buffer = new byte[1024];
                int bytesSent;
                long contentLen = fs.Length;
                // The threshold is one tenth of the file size, and moves on by a tenth at each
                // crossing, so the progress bar steps ten times.
                long fileDataSent = contentLen / 10;
                long fileDataNow = 0;

                while (true) {
                    bytesSent = fs.Read(buffer, 0, buffer.Length);
                    if (bytesSent == 0) {
                        break;
                    }
                    fileDataNow += bytesSent;
                    // A chunk steps the bar at most once, and only when the running total is
                    // strictly above the threshold. For a 10,000-byte file the threshold starts at
                    // 1,000; the first 1,024-byte chunk passes it, steps once and moves the
                    // threshold to 2,000.
                    if (fileDataNow > fileDataSent) {
                        fileDataSent += contentLen / 10;
                        progress.StepProgressBar(1);
                    }
                    requestStream.Write(buffer, 0, bytesSent);
                }
                // Closing the request stream ends the data transfer, and only then does
                // GetResponse receive the server's completion reply.
                requestStream.Close();
                response = (FtpWebResponse)reqFTP.GetResponse();
                ret = true;

                progress.ShowProgressMessage(string.Empty);
                progress.ShowProgressMessage("Upload complete.");
                output = String.Format("Uploaded file:\n   {0}", fileName);
                progress.ShowProgressMessage(output);
            }
            catch (UriFormatException ex) {
                progress.ShowProgressMessage(ex.Message);
                progress.ShowProgressMessage("");
                output = String.Format("Failed to upload file '{0}'. Please try again later.",
                                        fileName);
                progress.PromptErrorMessageBox(output, ex.Message);
            }
            catch (IOException ex) {
                progress.ShowProgressMessage(ex.Message);
                progress.ShowProgressMessage("");
                output = String.Format("Failed to upload file '{0}'. Please try again later.",
                                        fileName);
                progress.PromptErrorMessageBox(output, ex.Message);
            }
            catch (WebException ex) {
                progress.ShowProgressMessage(ex.Message);
                progress.ShowProgressMessage("");
                output = String.Format("Failed to upload file '{0}'. Please try again later.",
                                        fileName);
                progress.PromptErrorMessageBox(output, ex.Message);
            }
            finally {
                // Whatever was opened is closed, whether or not the upload succeeded. Null checks
                // skip any object that was never created because an earlier step threw.
                if (response != null)    { response.Close();    }
                if (fs != null)          { fs.Close();          }
                if (requestStream != null) { requestStream.Close(); }
            }
            return ret;
        }

        BatchScriptAction script = new BatchScriptAction();
    } // class CaptureUploadedLogs
} // namespace DraleLin
