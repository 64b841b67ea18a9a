/*
 * Resolves a file path in three widening stages. First it tries the path as given, if it is rooted
 * and exists. Then it tries the file name alone in the saved Grasshopper document's folder, and
 * finally it runs a breadth-first scan of every ready drive. The first stage that finds a file
 * wins, and later stages are skipped. Each stage appends to one StringBuilder, which goes to the
 * second output whatever the outcome. The drive scan returns the first match it meets, so with
 * duplicate names the result depends on drive and folder order.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Nautilus.Properties;
namespace Nautilus.Various
{
    public class PathResolverComponent1 : GH_Component
    {
        public PathResolverComponent1() : base("File radar", "FileRadar", "Path resolver or file radar, tool that tries to find a path, if it exist, it output it, if" +
            " not it search on the grasshopper definition location, if not on the whole drives !","Nautilus", "Various") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("File Path", "Path", "Complete or incomplet file paths", GH_ParamAccess.item);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Resolved File Path", "ResolvedPath", "Complete path if it exists", GH_ParamAccess.item);
            pManager.AddTextParameter("Log", "Log", "Log", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string userPath = null;
            // With no input at all, neither output is set.
            if (!DA.GetData(0, ref userPath)) return;

            if (string.IsNullOrWhiteSpace(userPath))
            {
                // A blank or whitespace-only path clears the result and reports the reason in the
                // log instead of scanning.
                DA.SetData(0, null);
                DA.SetData(1, "Input path is empty.");
                return;
            }

            var log = new System.Text.StringBuilder();
            string finalPath = null;

            log.AppendLine($"Starting search for: '{userPath}'");

            // Step 1: Check if it is already a valid absolute path and exists
            if (Path.IsPathRooted(userPath) && File.Exists(userPath))
            {
                finalPath = userPath;
                log.AppendLine("[SUCCESS] Found immediately at the absolute path provided.");
            }
            else
            {
                // Relative paths, and rooted paths that do not exist, both land here; a relative
                // path is never checked against the process working directory.
                log.AppendLine("[INFO] Absolute path not found or input is a relative filename. Checking Grasshopper document directory...");

                // Step 2: Check the current Grasshopper file location
                string ghDirectory = null;
                GH_Document ghDoc = OnPingDocument();
                // An unsaved document has an empty FilePath, which leaves ghDirectory null and
                // skips the local check.
                if (ghDoc != null && !string.IsNullOrEmpty(ghDoc.FilePath))
                {
                    ghDirectory = Path.GetDirectoryName(ghDoc.FilePath);
                }

                // Any folders in the input are dropped, so "data\\a.csv" is looked up as "a.csv"
                // both in the document folder and in the drive scan.
                string fileNameOnly = Path.GetFileName(userPath);
                if (!string.IsNullOrEmpty(ghDirectory))
                {
                    string localPath = Path.Combine(ghDirectory, fileNameOnly);

                    log.AppendLine($"Checking GH Directory: '{localPath}'");
                    if (File.Exists(localPath))
                    {
                        finalPath = localPath;
                        log.AppendLine("[SUCCESS] Found in Grasshopper file directory.");
                    }
                }
                else
                {
                    log.AppendLine("[WARNING] This Grasshopper script has not been saved yet! Skipping local directory search.");
                }

                // Step 3: Global System Drive Scan
                if (string.IsNullOrEmpty(finalPath))
                {
                    // The whole-system scan runs only when the local check found nothing.
                    log.AppendLine("[INFO] Not found locally. Initiating whole-computer system search. This might take a few moments...");
                    finalPath = SearchSystemForFile(fileNameOnly, log);
                }
            }

            // Output Results
            if (!string.IsNullOrEmpty(finalPath))
            {
                DA.SetData(0, finalPath);
                log.AppendLine($"\n[FINAL RESULT] Successfully resolved to: '{finalPath}'");
            }
            else
            {
                DA.SetData(0, null);
                log.AppendLine("\n[FINAL RESULT] File could not be found anywhere on the system.");
            }

            DA.SetData(1, log.ToString());
        }

        // Method to iterate over drives and run a safe directory walk
        private string SearchSystemForFile(string fileName, System.Text.StringBuilder log)
        {
            // Walks drives in the order GetDrives returns them, skipping drives that are not
            // ready, and stops at the first drive that yields a match. An exception escaping
            // SafeSearch is logged and ends only that drive's scan; the next drive is still
            // searched. Returns null when no drive matches.
            DriveInfo[] drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                if (drive.IsReady)
                {
                    log.AppendLine($"Searching drive {drive.Name}...");
                    try
                    {
                        string match = SafeSearch(drive.RootDirectory, fileName);
                        if (!string.IsNullOrEmpty(match))
                        {
                            log.AppendLine($"[SUCCESS] Found file on drive: {drive.Name}");
                            return match;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.AppendLine($"[ERROR] Error reading drive {drive.Name}: {ex.Message}");
                    }
                }
            }
            return null;
        }

        // Breadth-first search that gracefully catches permission denied errors on system folders
        private string SafeSearch(DirectoryInfo root, string targetFileName)
        {
            // Checks each folder for the file before queueing its children, so shallower matches
            // are found before deeper ones.
            var queue = new Queue<DirectoryInfo>();
            queue.Enqueue(root);

            // List of directories to explicitly skip to save massive amounts of processing time
            var skipFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "Windows", "Program Files", "Program Files (x86)", "System Volume Information", "$Recycle.Bin", "AppData"
            };

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();

                // A folder that is denied or has vanished is skipped entirely, subfolders
                // included, because continue bypasses the queueing step.
                try
                {
                    // Search for the file in the current directory
                    var files = current.GetFiles(targetFileName);
                    // The name is used as a GetFiles search pattern, so * or ? in it match like
                    // wildcards; the first entry returned is taken.
                    if (files.Length > 0)
                    {
                        return files[0].FullName;
                    }
                }
                catch (UnauthorizedAccessException) { continue; }
                catch (DirectoryNotFoundException) { continue; }

                // A denied listing skips only the children; the files of current were already
                // checked.
                try
                {
                    // Queue subdirectories safely
                    foreach (var subDir in current.GetDirectories())
                    {
                        // Names in skipFolders are matched ignoring case at every depth, so a file
                        // inside such a folder is never found.
                        if (!skipFolders.Contains(subDir.Name))
                        {
                            queue.Enqueue(subDir);
                        }
                    }
                }
                catch (UnauthorizedAccessException) { /* Skip folder entirely if access is denied */ }
            }

            return null;
        }

        /// <summary>
        /// The Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.NewComponent;
        /// <summary>
        /// Gets the unique ID for the component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E4A8554B-101E-4B90-B6FB-055F0C479004");
    }
}
