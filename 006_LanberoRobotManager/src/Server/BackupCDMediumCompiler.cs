/*
 * Builds a disc image folder from a medium's SOP instances. Instances are grouped by study and
 * each is copied into a numbered per-study folder, and those copies are indexed in a DICOMDIR at
 * the image root. Generated content files, a default content tree, a timestamped worm.dat and,
 * depending on the licence check, an indicator text file are then added. Two lists are filled
 * along the way: absolute/relative path pairs for the DICOMDIR writer and absolute paths of
 * everything placed on the medium.
 */
using ClearCanvas.Dicom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server
{
    public class BackupCDMediumCompiler : MediumCompiler
    {
        public override void CompileMedium(Medium medium)
        {
            if (medium == null)
                throw new ArgumentNullException("mediumData");
            if (string.IsNullOrEmpty(medium.MediumImagePath))
                throw new ArgumentNullException("medium.MediumImagePath");

            List<StringPair> mediaFileList = new List<StringPair>();
            List<string> cdMediumFileList = new List<string>();

            // CreateDirectory does nothing if the folder already exists, so a rerun into the same
            // image path keeps going.
            Directory.CreateDirectory(medium.MediumImagePath);

            // fileCounter is never reset per study, so file names are unique across the whole
            // medium; for example, the 27th instance becomes I000001A. seriesCounter numbers study
            // groups, so the third group goes to Study002.
            int fileCounter = 0;
            int seriesCounter = 0;
            foreach (var studies in medium.SopInstances.GroupBy(s => s.StudyInstanceUid))
            {
                string seriesFolder = string.Format("Study{0:X3}", seriesCounter++);
                string seriesOutputDirectory = Path.Combine(medium.MediumImagePath, seriesFolder);
                Directory.CreateDirectory(seriesOutputDirectory);

                foreach (var instance in studies)
                {
                    string outputFilename = String.Format("I{0:X7}", fileCounter++);
                    string outputFingerprint = Path.Combine(seriesOutputDirectory, outputFilename);
                    

                    try
                    {
                        // File.Copy without overwrite throws if the target exists, so any leftover
                        // file from an earlier run is removed first.
                        if (File.Exists(outputFingerprint))
                            File.Delete(outputFingerprint);

                        File.Copy(instance.GetFullFilepath(), outputFingerprint);
                        var tempPair = new StringPair();
                        tempPair.OriginalPosition = outputFingerprint;
                        // The relative path (e.g. Study000\I0000000) is what the DICOMDIR records,
                        // so references stay relative to the image root.
                        tempPair.RelativePosition = Path.Combine(seriesFolder, outputFilename);
                        mediaFileList.Add(tempPair);
                        cdMediumFileList.Add(outputFingerprint);
                    }
                    catch (Exception ex)
                    {
                        // Any copy failure aborts the whole compile, naming the target path; files
                        // already copied stay in place.
                        throw new Exception(string.Format("MediumCompiler: Could not copy file to working directory. '{0}'", outputFingerprint), ex);
                    }
                }
            }
         
           
            DicomDirectoryWriter DDW = new DicomDirectoryWriter();
            DDW.FileSetId = "TheFileSetIs";

            DDW.SourceApplicationEntityTitle = "Hpx-NET";
            try
            {
                // Each copy is registered under its relative path; the rethrow keeps only the
                // original message text.
                foreach (StringPair sp in mediaFileList)                    
                    DDW.AddFile(sp.OriginalPosition, sp.RelativePosition);                    
            }
            catch (Exception AD)
            {
                throw new Exception(string.Format("An exception occurred while trying to write DICOMDIR-File. Original Message: {0}", AD.Message));
            }
            // Saved at the image root after every file has been added.
            DDW.Save(Path.Combine(medium.MediumImagePath, "DICOMDIR"));
                      
            cdMediumFileList.Add(Path.Combine(medium.MediumImagePath, "DICOMDIR"));
                        
            string contentFolder = Path.Combine(medium.MediumImagePath, "content");
            Directory.CreateDirectory(contentFolder);
            // ContentFiles writes into the content subfolder and returns the paths it created,
            // which join the medium file list.
            ContentFiles contFiles = new ContentFiles(medium, contentFolder);
            List<string> contentList = contFiles.WriteContent();
            foreach (string tempcontentLine in contentList)
                cdMediumFileList.Add(tempcontentLine);

            // Copies the default content tree into the image root. A file whose name already
            // exists there makes File.Copy throw.
            CopyFolder(Lanbero.RobotManager.Server.Properties.Settings.Default.MediumDefaultContentLocation, medium.MediumImagePath, cdMediumFileList);

            TextWriter DateiSchreiber = new StreamWriter(Path.Combine(medium.MediumImagePath, "worm.dat"));
            // One line: local time as dd.MM.yyyy HH:mm:ss followed by "_0".
            DateiSchreiber.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "_" + "0");
            DateiSchreiber.Close();

            bool IsLicensed;

            bool LicensedAndTimelimited = RobotManagerServer.License.CheckIsApplicationLicensed(4, out IsLicensed);

            // The indicator file is written when the check returns false or sets IsLicensed; a
            // true return with IsLicensed false writes nothing.
            if (!LicensedAndTimelimited || IsLicensed)
            {
                string UnlicensedIndicator = Path.Combine(medium.MediumImagePath, "UnlicensedVersion.txt");
                TextWriter UnlicensedIndicatorWriter = new StreamWriter(UnlicensedIndicator);
                UnlicensedIndicatorWriter.WriteLine(DemoVersionFileLine1);
                UnlicensedIndicatorWriter.WriteLine(DemoVersionFileLine2);
                UnlicensedIndicatorWriter.Close();
            }

        }


        /// <summary>
        /// Recursively copies files first, then subfolders, creating each destination folder and
        /// appending every copied file's destination path to MediumFileList.
        /// </summary>
        public void CopyFolder(string sourceFolder, string destFolder, List<string> MediumFileList)
        {
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                File.Copy(file, dest);
                MediumFileList.Add(dest);
            }
            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                CopyFolder(folder, dest, MediumFileList);
            }
        }      
    }
}
