namespace Lanbero.RobotManager.Server {
    public class PatientCDMediumCompiler : MediumCompiler {
        public override void CompileMedium(Lanbero.RobotManager.Server.Entities.Medium medium)
        {
            if (medium == null)
            {
                throw new System.ArgumentNullException("mediumData");
            }
            if (string.IsNullOrEmpty(medium.MediumImagePath))
            {
                throw new System.ArgumentNullException("medium.MediumImagePath");
            }

            System.Collections.Generic.List<StringPair> pairList = new System.Collections.Generic.List<StringPair>();
            System.Collections.Generic.List<string> mediumFiles = new System.Collections.Generic.List<string>();
            System.IO.Directory.CreateDirectory(medium.MediumImagePath);

            int imageIndex = 0;
            int studyIndex = 0;

            System.Collections.Generic.IEnumerable<System.Linq.IGrouping<string, Lanbero.RobotManager.Server.Entities.SopInstance>> sopInstancesPerStudy =
                System.Linq.Enumerable.GroupBy(medium.SopInstances, s => s.StudyInstanceUid);

            foreach(System.Linq.IGrouping<string,Lanbero.RobotManager.Server.Entities.SopInstance> sopInstances in sopInstancesPerStudy)
            {
                string studyFolderName = string.Format("Study{0:X3}", studyIndex++);
                string path = System.IO.Path.Combine(medium.MediumImagePath, studyFolderName);
                System.IO.Directory.CreateDirectory(path);

                foreach (Lanbero.RobotManager.Server.Entities.SopInstance o in System.Linq.Enumerable.OrderBy(sopInstances, new System.Func<Lanbero.RobotManager.Server.Entities.SopInstance, int>((Lanbero.RobotManager.Server.Entities.SopInstance sop) =>
                {
                    return (sop.InstanceNumber.HasValue ? sop.InstanceNumber.Value : 0);
                })))
                {
                    string item = string.Format(@"I{0:X7}", imageIndex++);
                    string imagePath = System.IO.Path.Combine(path, item);
                    string fullFilepath = o.GetFullFilepath();

                    System.IO.File.Copy(fullFilepath, imagePath, true);

                    StringPair p = new StringPair();
                    p.OriginalPosition = imagePath;
                    p.RelativePosition = System.IO.Path.Combine(studyFolderName, item);
                    pairList.Add(p);
                    mediumFiles.Add(imagePath);
                }
            }

            ClearCanvas.Dicom.DicomDirectoryWriter writer = new ClearCanvas.Dicom.DicomDirectoryWriter();
            writer.FileSetId = "TheFileSetIs";
            writer.SourceApplicationEntityTitle = "Hpx-NET";

            try
            {
                foreach (StringPair pair in pairList)
                {
                    writer.AddFile(pair.OriginalPosition, pair.RelativePosition);
                }
            }
            catch (System.Exception exception)
            {
                throw new System.Exception(string.Format("An exception occurred while trying to write DICOMDIR-File. Original Message: {0}", exception.Message));
            }

            writer.Save(System.IO.Path.Combine(medium.MediumImagePath, "DICOMDIR"));
            mediumFiles.Add(System.IO.Path.Combine(medium.MediumImagePath, "DICOMDIR"));

            string destFolder = System.IO.Path.Combine(medium.MediumImagePath, "content");
            System.IO.Directory.CreateDirectory(destFolder);

            ContentFiles contentFiles = new ContentFiles(medium, destFolder);

            foreach (string contentFile in contentFiles.WriteContent())
            {
                mediumFiles.Add(contentFile);
            }

            bool licenseError;
            bool isLicensed = RobotManagerServer.License.CheckIsApplicationLicensed(4, out licenseError);

            if (isLicensed && (!licenseError))
            {
                CopyFolder(Lanbero.RobotManager.Server.Properties.Settings.Default.MediumDefaultContentLocation, medium.MediumImagePath, mediumFiles);
                return;
            }

            string unlicensedFilePath = System.IO.Path.Combine(medium.MediumImagePath, "UnlicensedVersion.txt");
            System.IO.TextWriter unlicensedWriter = new System.IO.StreamWriter(unlicensedFilePath);
            
            unlicensedWriter.WriteLine(DemoVersionFileLine1);
            unlicensedWriter.WriteLine(DemoVersionFileLine2);
            unlicensedWriter.Close();

            CopyFolder(Lanbero.RobotManager.Server.Properties.Settings.Default.MediumDefaultContentLocation, medium.MediumImagePath, mediumFiles);
        }


        public void CopyFolder(string sourceFolder, string destFolder, System.Collections.Generic.List<string> MediumFileList)
        {
            if (!System.IO.Directory.Exists(destFolder))
            {
                System.IO.Directory.CreateDirectory(destFolder);
            }

            string[] filenames = System.IO.Directory.GetFiles(sourceFolder);

            foreach (string filename in filenames)
            {
                string fileName = System.IO.Path.GetFileName(filename);
                string destFilename = System.IO.Path.Combine(destFolder, fileName);

                System.IO.File.Copy(filename, destFilename, true);
                MediumFileList.Add(destFilename);
            }

            string[] folders = System.IO.Directory.GetDirectories(sourceFolder);

            foreach (string folder in folders)
            {
                string name = System.IO.Path.GetFileName(folder);
                string dest = System.IO.Path.Combine(destFolder, name);
                CopyFolder(folder, dest, MediumFileList);
            }
        }
    }
}

namespace Lanbero.RobotManager.Server.Manager {
    public class PatientCDMediumEncrypter : MediumEncrypter {
        private log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PatientCDMediumEncrypter));

        public override void EncryptMedium(Lanbero.RobotManager.Server.Entities.Medium medium, string Password)
        {
            if (medium == null)
            {
                throw new System.ArgumentNullException("mediumData");
            }
            if (string.IsNullOrEmpty(medium.MediumImagePath))
            {
                throw new System.ArgumentNullException("medium.MediumImagePath");
            }
            if (Password == null)
            {
                throw new System.ArgumentNullException("Password");
            }
            if (Password == string.Empty)
            {
                throw new System.ArgumentException("Password is empty string.");
            }

            System.Collections.Generic.List<string> source = System.Linq.Enumerable.ToList<string>((System.Collections.Generic.IEnumerable<string>)System.IO.Directory.GetFiles(medium.MediumImagePath, "*", System.IO.SearchOption.AllDirectories));

            this.Logger.DebugFormat("Encrypting content - {0} files...", (object)source.Count);

            Encryption.ZipEncrypt(source, medium.MediumImagePath, "Data.zip", Password);

            this.Logger.DebugFormat("Content encrypted");

            int failedDeletions = 0;
            foreach (string file in source)
            {
                try
                {
                    if (System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                    }
                }
                catch (System.Exception)
                {
                    failedDeletions++;
                }
                if (failedDeletions > 0)
                {
                    this.Logger.ErrorFormat("{0} files could not be deleted", failedDeletions);
                }
            }
            foreach (string directory in System.Linq.Enumerable.ToList<string>((System.Collections.Generic.IEnumerable<string>)System.IO.Directory.GetDirectories(medium.MediumImagePath)))
            {
                try
                {
                    if (System.IO.Directory.Exists(directory))
                    {
                        System.IO.Directory.Delete(directory, true);
                    }
                }
                catch (System.Exception)
                {
                }
            }

            string MediumEncryptionContentLocation = Lanbero.RobotManager.Server.Properties.Settings.Default.MediumEncryptionContentLocation;

            if (string.IsNullOrEmpty(MediumEncryptionContentLocation))
            {
                this.Logger.ErrorFormat("MediumEncryptionContentLocation is not defined in Config-file.");
                return;
            }
            if (System.IO.Directory.Exists(MediumEncryptionContentLocation))
            {
                this.Logger.DebugFormat("Copying content to medium image.");
                CopyFolder(Lanbero.RobotManager.Server.Properties.Settings.Default.MediumEncryptionContentLocation, medium.MediumImagePath, source);
                this.Logger.DebugFormat("Content copied to medium image.");
            }
            else
            {
                this.Logger.ErrorFormat("MediumEncryptionContentLocation '{0}' not found.", MediumEncryptionContentLocation);
            }
        }


        public void CopyFolder(string sourceFolder, string destFolder, System.Collections.Generic.List<string> MediumFileList)
        {
            if (!System.IO.Directory.Exists(destFolder))
            {
                System.IO.Directory.CreateDirectory(destFolder);
            }

            string[] filenames = System.IO.Directory.GetFiles(sourceFolder);

            foreach (string filename in filenames)
            {
                string fileName = System.IO.Path.GetFileName(filename);
                string destFilename = System.IO.Path.Combine(destFolder, fileName);

                System.IO.File.Copy(filename, destFilename);
                MediumFileList.Add(destFilename);
            }

            string[] folders = System.IO.Directory.GetDirectories(sourceFolder);

            foreach (string folder in folders)
            {
                string name = System.IO.Path.GetFileName(folder);
                string dest = System.IO.Path.Combine(destFolder, name);
                CopyFolder(folder, dest, MediumFileList);
            }
        }
    }
}

namespace Lanbero.RobotManager.Server.Properties {
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Lanbero.RobotManager.Server.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
