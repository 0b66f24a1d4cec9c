/*
 * Keeps one label template at a time unpacked in a timestamped folder under the system temp path,
 * and moves it between that folder and a zipped package. New or Load first create a fresh working
 * folder. Load then copies every package part into it, reads the label size and file version from
 * the size part, and turns the element part into a LabelFileObject. Save writes both parts back
 * into a new package. Close deletes the folder. The folder path is one static field shared by all
 * these methods, so Close should run before the next New or Load; otherwise the earlier folder's
 * path is lost and that folder stays on disk.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Microsoft.Win32;
using Lanbero.LabelEditor.Viewmodel;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using log4net;

#endregion

namespace Lanbero.LabelEditor.Code
{
    /// <summary>
    /// Class contains Input and output methods and functions for the label designer.
    /// </summary>
    public static class LabelFileIO
    {
        #region Private Methods

        /// <summary>
        /// Logging instance.
        /// </summary>
        private static ILog Logger = LogManager.GetLogger(typeof(LabelFileIO));

        /// <summary>
        /// Stellt einen double Wert zur Verfügung, welcher das Verhältnis zwischen den eingestellten Größen (cm) und den Windows-internen Einheiten angibt.
        /// </summary>
        public static double SizeRelation = 33.333333333333336;

        /// <summary>
        /// Der Name des XML-Dokumentes, welches in den Label-Paketen enthalten ist.
        /// </summary>
        private const string PackagePartXMLFilename = "LabelEditorPackage.xml";

        /// <summary>
        /// Name of file containing size contraints for label-template.
        /// </summary>
        private const string PackagePartSizeFilename = "SizeConstraints.xml";

        /// <summary>
        /// Enthält den Standardnamen für das Arbeitsverzeichnis.
        /// </summary>
        private const string WorkingDirectoryName = "LabelEditorWorkingDirectory";

        /// <summary>
        /// Contains directory name in package for Size-information.
        /// </summary>
        private const string _labelFileInformation = "LabelFileInformation";

        /// <summary>
        /// Name of the serialization element containing informations about the label sizes.
        /// </summary>
        private const string _labelSizeConstraints = "LabelSizeConstraints";

        /// <summary>
        /// Name of the serialization element containing the size of the label.
        /// </summary>
        private const string _sizesInPts = "SizesInPts";

        /// <summary>
        /// Name of the serialization element containing the size of the label.
        /// </summary>
        private const string _sizesInCentimeters = "SizesInCentimeters";

        /// <summary>
        /// Name of the serialization element containing the width of the label.
        /// </summary>
        private const string _ElementStringWidth = "Width";

        /// <summary>
        /// Name of the serialization element containing the height of the label.
        /// </summary>
        private const string _ElementStringHeight = "Height";

        /// <summary>
        /// Contains version-informations of label file.
        /// </summary>
        private const string _LabelFileVersion = "LabelFileVersion";

        /// <summary>
        /// Name of the serialization element attribut containing the version information.
        /// </summary>
        private const string _ElementStringVersion = "Version";

        /// <summary>
        /// Enthält ein Wert, ob die Datei neu gespeichert werden muss, da Änderungen am Inhaltsmodell vorgenommen wurden.
        /// </summary>
        private static bool XMLFileChangeNeedsSave = false;

        /// <summary>
        /// Sets the directory path for a new directory name created in the windows temp-folder.
        /// </summary>
        private static void GetNewWorkingDirectoryName()
        {
            // The folder name is the local time to the second, for example
            // LabelEditorWorkingDirectory under the temp path plus a folder named by year, month,
            // day, hour, minute and second, so two calls within the same second resolve to the
            // same folder.
            _WorkingDirectory = Path.Combine(Path.GetTempPath(), WorkingDirectoryName, DateTime.Now.ToString("yyyy-MM-dd.HH-mm-ss"));
        }

        /// <summary>
        /// Method copies a stream.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            // Copies in 4096-byte blocks until Read returns zero, which marks the end of the
            // source.
            byte[] buf = new byte[4096];
            int bytesRead = 0;
            // Rewinds the source first, because Save fills a MemoryStream whose position is left
            // at its end; without this nothing would be copied. The source must therefore be
            // seekable.
            source.Position = 0;
            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Knowntypes for serialization.
        /// </summary>
        public static List<Type> knownTypes = new List<Type>
        {
            typeof(StaticTextLabelViewmodel),
            typeof(RoundedTextLabelViewmodel),
            typeof(DynamicTextLabelViewmodel),
            typeof(ImageItemViewmodel),
            typeof(BackgroundImageViewmodel),
            typeof(LineItemViewmodel),
            typeof(DynamicTableViewmodel),
        };
        
        /// <summary>
        /// Returns the temp-folder working directory for label templates.
        /// </summary>
        private static string WorkingDirectory
        {
            // Every method here reads or replaces this one static path, so only one label template
            // can be open at a time.
            get { return _WorkingDirectory; }
            set { _WorkingDirectory = value; }
        }

        /// <summary>
        /// Enthält den gespeicherten Pfad des Arbeitsverzeichnisses.
        /// </summary>
        private static string _WorkingDirectory;

        /// <summary>
        /// Closes the actually opened file.
        /// </summary>
        public static bool Close()
        {
            // Returns true only when a working folder existed and was removed, and false when
            // there was nothing to remove; a failure to delete throws instead of returning.
            bool opend = false;

            Logger.Debug(string.Format("Closing the actually opened label file."));
            if (Directory.Exists(WorkingDirectory))
            {
                Logger.Debug(string.Format("Deleting all files in working directory."));
                // Lists only files directly in the folder, not subfolders; Load writes all parts
                // flat into this folder.
                string[] Files = Directory.GetFiles(WorkingDirectory);
                foreach (var Filename in Files)
                {
                    try
                    {
                        File.Delete(Filename);
                    }
                    catch (Exception)
                    {
                        Logger.Error(string.Format(@"Trying to clear working directory: '{0}', the file '{1}' could not be deleted.", WorkingDirectory, Filename));
                        // The first file that cannot be deleted stops the loop and leaves the rest
                        // of the folder in place.
                        throw new System.IO.IOException(string.Format(@"Trying to clear working directory: '{0}', the file '{1}' could not be deleted.", WorkingDirectory, Filename));
                    }
                }
                Logger.Info(string.Format("All files in working directory were deleted."));

                // Checks the folder again, because files may have appeared after the listing;
                // Directory.Delete without the recursive flag would fail on a non-empty folder.
                if (Directory.GetFiles(WorkingDirectory).Count() == 0)
                {
                    Logger.DebugFormat(string.Format(@"Deleting working directory: {0}", WorkingDirectory));
                    Directory.Delete(WorkingDirectory);
                    Logger.DebugFormat(string.Format(@"Working directory successfully deleted: {0}", WorkingDirectory));
                }
                else
                {
                    Logger.Error(string.Format(@"Trying to clear working directory: '{0}', directory is not empty.", WorkingDirectory));
                    throw new System.IO.IOException(string.Format(@"Trying to clear working directory: '{0}', directory is not empty.", WorkingDirectory));
                }
                opend = true;
            }
            else if (!Directory.Exists(WorkingDirectory))
            {
                // A missing folder is not an error, so Close can be called before any New or Load.
                Logger.Debug(string.Format(@"Trying to delete directory '{0}'. Directory does not exist. Anyway going on.", WorkingDirectory));
            }
            return opend;
        }

        /// <summary>
        /// Creates a new opened label.
        /// </summary>
        public static bool New()
        {
            bool opend = false;

            try
            {
                Logger.Debug(string.Format("Creating new label template file."));
                //Ein neues Unterverzeichnis im Systemtemppath und Dateinamenverzeichnis wird kreiert.
                GetNewWorkingDirectoryName();
                Directory.CreateDirectory(WorkingDirectory);
                System.Threading.Thread.Sleep(50);

                opend = true;

                Logger.Debug(string.Format("New label template file created."));
            }
            catch (Exception ex)
            {
                // Shows the error to the user and then still throws, so callers see both the
                // dialog and an IOException.
                MessageBox.Show(ex.ToString(), "Failed to create new label.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error(string.Format(@"It was not possible to create label-template working directory: '{0}' Message was: {1}", WorkingDirectory, ex.Message));
                throw new System.IO.IOException(string.Format(@"It was not possible to create label-template working directory: '{0}' Message was: {1}", WorkingDirectory, ex.Message));
            }
            return opend;
        }

        #region Load Label

        /// <summary>
        /// Extracts the label informations from the serialized xml file and adds the element to the actual designercanvas.
        /// </summary>
        /// <param name="loadStream">Stream containing the serialized label objects.</param>
        private static void ReadXMLViewmodelFile(Stream loadStream, LabelFileObject labelFileObject)
        {
            // Outside a running WPF application, or without the DesignerCanvasViewmodel resource,
            // this stays null and dynamic items keep the field and table objects they were
            // deserialized with.
            var designercanvasViewmodel = System.Windows.Application.Current != null ? System.Windows.Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel : null;

            List<PropertyItem> fields = null;
            List<PropertyTableItem> tables = null;

            if (designercanvasViewmodel != null)
            {
                // Takes the application's lists of dynamic fields and tables so that loaded items
                // can be linked to those same shared objects.
                fields = (System.Windows.Application.Current.Resources["Dynamic_Fields"] as ArrayList).Cast<PropertyItem>().ToList();
                tables = (System.Windows.Application.Current.Resources["Dynamic_Tables"] as ArrayList).Cast<PropertyTableItem>().ToList();
            }

            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            // Lifts the reader's limit on array length so large arrays in the element part do not
            // make the read fail.
            quotas.MaxArrayLength = Int32.MaxValue;
            // DataContractSerializer can only read the derived element types that appear in
            // knownTypes; an element type missing from that list makes ReadObject throw.
            DataContractSerializer deserializer = new DataContractSerializer(typeof(List<DesignerItemViewmodel>), knownTypes);

            using (XmlReader r = XmlDictionaryReader.CreateTextReader(loadStream, quotas))
            {
                // Passing true makes the serializer check that the root element matches a List of
                // DesignerItemViewmodel before reading.
                var list = deserializer.ReadObject(r, true) as List<DesignerItemViewmodel>;
                foreach (DesignerItemViewmodel item in list)
                {
                    if (item is ImageItemViewmodel)
                    {
                        // Keeps only the file name of the stored image path and places it in the
                        // current working folder, where Load has just extracted the package parts.
                        string fullpath = System.IO.Path.Combine(WorkingDirectory, System.IO.Path.GetFileName((item as ImageItemViewmodel).Filename));
                        // The rebuilt path is used only when the extracted image exists and the
                        // file version is 1; for any other version, or a missing image, the item
                        // gets an empty file name.
                        if (System.IO.File.Exists(fullpath) && labelFileObject.LabelFileVersion == 1)
                        {
                            (item as ImageItemViewmodel).Filename = fullpath;
                        }
                        else
                        {
                            (item as ImageItemViewmodel).Filename = string.Empty;
                        }
                    }

                    if (item is DynamicTextLabelViewmodel)
                    {
                        if (designercanvasViewmodel != null && fields != null)
                        {
                            // Finds the application field with the same PropertyName as the stored
                            // one, marks it as used, and puts it on the item in place of the
                            // deserialized copy, so the item and the field list share one object.
                            // A field the application does not list keeps the deserialized copy.
                            var field = fields.Where(i => i.PropertyName == (item as DynamicTextLabelViewmodel).PropertyType.PropertyName).FirstOrDefault();
                            if (field != null)
                            {
                                field.IsUsed = true;
                                (item as DynamicTextLabelViewmodel).PropertyType = field;
                            }
                        }
                    }

                    if (item is DynamicTableViewmodel)
                    {
                        if (designercanvasViewmodel != null && tables != null)
                        {
                            // Same linking as for dynamic text: the table is matched by
                            // PropertyName, flagged IsUsed and assigned to the item.
                            var table = tables.Where(i => i.PropertyName == (item as DynamicTableViewmodel).PropertyType.PropertyName).FirstOrDefault();
                            if (table != null)
                            {
                                table.IsUsed = true;
                                (item as DynamicTableViewmodel).PropertyType = table;
                            }
                        }
                    }

                    // Items are added in the order they appear in the XML, which is the order Save
                    // wrote them from ViewmodelList.
                    labelFileObject.AddViewmodel(item);

                }
            }
        }

        /// <summary>
        /// Loads the new File into the application.
        /// </summary>
        /// <param name="loadStream">Mime-type stream containing the label-template- informations.</param>
        public static LabelFileObject Load(Stream loadStream)
        {
            LabelFileObject labelFileObject = null;

            // Every load gets a new working folder; the previous one is only removed by Close.
            GetNewWorkingDirectoryName();
            Directory.CreateDirectory(WorkingDirectory);
            System.Threading.Thread.Sleep(50);

            Logger.Debug(string.Format("Opening file package."));
            // Opens the package with its default mode, which reads an existing package from the
            // stream and leaves the stream's disposal to the caller.
            using (Package package = Package.Open(loadStream))
            {
                try
                {
                    PackagePartCollection parts = package.GetParts();

                    Logger.Debug(string.Format("Extracting files from package."));
                    foreach (PackagePart part in parts)
                    {
                        // Part URIs are percent-escaped, so a part named with a space is stored as
                        // %20 and is turned back into a space here before the file name is taken.
                        string filename = Uri.UnescapeDataString(part.Uri.ToString());
                        // Drops any folder levels in the part URI, so all parts land directly in
                        // the working folder; two parts with the same file name overwrite each
                        // other.
                        filename = Path.GetFileName(filename);
                        string fullPath = System.IO.Path.Combine(WorkingDirectory, filename);

                        string targetDirectory = Path.GetDirectoryName(Path.GetFullPath(fullPath));
                        string workingDirectoryFull = Path.GetFullPath(WorkingDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        // A part is written only when its name is not empty and its resolved
                        // folder is exactly the working folder, compared without regard to case;
                        // any other part is logged and skipped.
                        if (string.IsNullOrEmpty(filename) || !string.Equals(targetDirectory, workingDirectoryFull, StringComparison.OrdinalIgnoreCase))
                        {
                            Logger.Error(string.Format(@"Package part '{0}' does not map to a file in the working directory and is skipped.", part.Uri));
                            continue;
                        }

                        // FileMode.Create truncates an existing file of the same name.
                        using (var fileStream = new FileStream(fullPath, FileMode.Create))
                        {
                            CopyStream(part.GetStream(), fileStream);
                            fileStream.Flush();
                            fileStream.Close();
                        }
                    }

                    // These defaults stay in effect when the package has no size part or that part
                    // cannot be read: 400 by 400 points and file version 1.
                    double labelWidth = 400;
                    double labelHeight = 400;
                    short fileversion = 1;

                    #region Extract informations from package document

                    Logger.Debug(string.Format("Reading file size constraints from XML-package-document."));

                    // Tests the extracted copy to decide whether the size part exists, then reads
                    // the part itself from the package.
                    if (File.Exists(Path.Combine(WorkingDirectory, PackagePartSizeFilename)))
                    {
                        try
                        {
                            PackagePart documentPart1 = package.GetPart(new Uri("/" + PackagePartSizeFilename, UriKind.Relative));
                            using (XmlTextReader reader1 = new XmlTextReader(documentPart1.GetStream()))
                            {
                                // With no resolver set, the reader does not fetch any external
                                // resources referenced by the document.
                                reader1.XmlResolver = null;

                                while (reader1.Read())
                                {
                                    // On the SizesInPts element an inner loop reads forward to its
                                    // Width and Height; the outer loop then continues after that
                                    // point.
                                    if (reader1.NodeType == XmlNodeType.Element && reader1.Name == _sizesInPts)
                                    {
                                        while (reader1.Read())
                                        {
                                            if (reader1.NodeType == XmlNodeType.Element && reader1.Name == _ElementStringWidth)
                                            {
                                                // ReadElementString moves the reader past the
                                                // element, so the Height check below can already
                                                // match the node that follows Width in the same
                                                // pass.
                                                string width = reader1.ReadElementString();
                                                // The decimal separator picks the culture: 12,5 is
                                                // parsed with German rules and 12.5 with the
                                                // invariant culture, both giving 12.5. Save always
                                                // writes the dot form, and a whole number (700)
                                                // without a separator.
                                                if (width.Contains(","))
                                                    labelWidth = Double.Parse(width, CultureInfo.GetCultureInfo("de-de"));
                                                else
                                                    labelWidth = Double.Parse(width, CultureInfo.InvariantCulture);
                                            }

                                            if (reader1.NodeType == XmlNodeType.Element && reader1.Name == _ElementStringHeight)
                                            {
                                                string height = reader1.ReadElementString();
                                                if (height.Contains(","))
                                                    labelHeight = Double.Parse(height, CultureInfo.GetCultureInfo("de-de"));
                                                else
                                                    labelHeight = Double.Parse(height, CultureInfo.InvariantCulture);

                                                // Leaving the inner loop after Height returns
                                                // control to the outer loop, which also finds the
                                                // version element that follows.
                                                break;
                                            }
                                        }
                                    }

                                    // LabelFileVersion is matched at any depth because the outer
                                    // loop scans every element in the document.
                                    if (reader1.NodeType == XmlNodeType.Element && reader1.Name == _LabelFileVersion)
                                    {
                                        while (reader1.Read())
                                        {
                                            if (reader1.NodeType == XmlNodeType.Element && reader1.Name == _ElementStringVersion)
                                            {
                                                // Version is read as a 16-bit integer; text that
                                                // does not parse throws and is handled by the catch
                                                // below.
                                                fileversion = Int16.Parse(reader1.ReadElementString());
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Values parsed before an error are kept and the others stay at their
                            // defaults; loading goes on either way.
                            Logger.Error("Could not load SizeConstraints file, assuming standard values.");
                        }
                    }

                    // The size and version are stored before the elements are read, because image
                    // items check LabelFileVersion while they are deserialized.
                    labelFileObject = new LabelFileObject();
                    labelFileObject.LabelWidth = labelWidth;
                    labelFileObject.LabelHeight = labelHeight;
                    labelFileObject.SetLabelFileVersion(fileversion);

                    Logger.Debug(string.Format("Reading label objects for designer canvas from XML-package-document."));
                    // GetPart throws when the element part is absent; the outer catch then passes
                    // the error on.
                    PackagePart documentPart = package.GetPart(new Uri("/" + PackagePartXMLFilename, UriKind.Relative));
                    try
                    {
                        //Einlesen der Datei
                        ReadXMLViewmodelFile(documentPart.GetStream(), labelFileObject);
                    }
                    catch (Exception exc)
                    {
                        // First attempt failed: the fallback below rewrites the part's text and
                        // deserializes it again.
                        Logger.Error(string.Format("Failed to open XML model file. - {0}", exc.Message));

                        Logger.Debug(string.Format("Trying to convert eventually appearing ViewModel strings to 'Viewmodel'."));
                        try
                        {
                            // Items the first attempt added before it failed are read again below.
                            labelFileObject.ViewmodelList.Clear();

                            //mit StreamReader die Datei einlesen
                            StreamReader sr = new StreamReader(documentPart.GetStream());
                            // Reads the raw part text; replacing every ViewModel with Viewmodel
                            // makes older type names match the current classes before the text is
                            // re-encoded as UTF-8 and read again.
                            string text = sr.ReadToEnd();
                            //Austausch des Strings "ViewModel" durch "Viewmodel" in der Datei.
                            if (text.Contains("ViewModel"))
                                text = text.Replace("ViewModel", "Viewmodel");

                            //String in Byte-Array konvertieren
                            byte[] textByteArray = Encoding.UTF8.GetBytes(text);
                            
                            //konvertieren in MemoryStream
                            System.IO.Stream ConvertedStream = new System.IO.MemoryStream(textByteArray);

                            //auf den Anfang des Streams setzen
                            ConvertedStream.Position = 0;

                            //Nochmal einlesen der Datei
                            ReadXMLViewmodelFile(ConvertedStream, labelFileObject);

                            //XML-File-Change-Needs-Save auf 'Ja' setzen
                            XMLFileChangeNeedsSave = true;
                        }
                        catch
                        {
                            Logger.Error(string.Format("There was an error converting appearing 'ViewModel' strings to 'Viewmodel'."));
                            throw;
                        }
                    }

                    Logger.Debug(string.Format("Package was successfully read and opened for work."));

                    #endregion
                }
                catch (Exception ex)
                {
                    // The error is logged and passed on, so the caller gets no empty or partly
                    // filled label.
                    Logger.Error(string.Format("Failed to open label template file - {0}", ex.Message));
                    throw;
                }
            }

            return labelFileObject;
        }

        /// <summary>
        /// Loads the new File into the application.
        /// </summary>
        public static LabelFileObject Load(string filename)
        {
            LabelFileObject labelFileObject = null;

            Logger.Info(string.Format(@"Trying to load label template file: '{0}'", filename));

            // A file that does not exist is not an error here: the method returns null without
            // throwing.
            if (File.Exists(filename))
            {
                try
                {
                    using (Stream fileStream = File.OpenRead(filename))
                    {
                        // The file stream is closed as soon as the package has been read, before
                        // the label type and file name are set.
                        labelFileObject = Load(fileStream);
                    }             
                    
                    // The label type comes from the extension: one containing lb4 selects CDLabel,
                    // one containing hpp selects PasswordPrintoutLabel, and any other extension
                    // leaves the type unchanged.
                    if (Path.GetExtension(filename).ToLower().Contains("lb4"))
                        labelFileObject.EditedLabelType = EditedLabelType.CDLabel;

                    if (Path.GetExtension(filename).ToLower().Contains("hpp"))
                        labelFileObject.EditedLabelType = EditedLabelType.PasswordPrintoutLabel;

                    // Storing the path lets Save(LabelFileObject) write back to the same file.
                    labelFileObject.SetFilename(filename);

                }
                catch (Exception ex)
                {
                    // Wraps the inner error with the file name so the caller can see which
                    // template failed.
                    throw new Exception(string.Format("Failed to open label-template-file '{0}'.", filename), ex);
                }
            }

            // Set only by the ViewModel fallback in Load(Stream); the object is saved back under
            // its own file name and the flag is reset for the next load.
            if (XMLFileChangeNeedsSave)
            {
                Save(labelFileObject);
                XMLFileChangeNeedsSave = false;
            }

            return labelFileObject;
        }

        #endregion

        #region Save label

        /// <summary>
        /// Saves the canvas elements with its properties om an xml-file in a package container.
        /// </summary>
        /// <param name="SaveStream">Stream the package is written to.</param>
        public static bool Save(Stream SaveStream, LabelFileObject labelFileObject)
        {
            bool saved = false;

            Logger.Debug(string.Format("Creating template file package from stream."));
            // FileMode.Create starts an empty package, replacing whatever the stream held.
            using (Package package = Package.Open(SaveStream, FileMode.Create))
            {
                try
                {
                    #region Serialize the Designercanvas

                    Logger.Debug(string.Format("Serializing label objects to XML file."));

                    // The element list goes into a text/xml part at the package root, the same URI
                    // that Load asks for.
                    Uri resourceUri = PackUriHelper.CreatePartUri(new Uri(PackagePartXMLFilename, UriKind.Relative));
                    PackagePart documentPart = package.CreatePart(resourceUri, "text/xml");

                    DataContractSerializer serializer1 = new DataContractSerializer(typeof(List<DesignerItemViewmodel>), knownTypes);

                    // Serializes into memory first, then copies the result into the part.
                    MemoryStream memoryStream = new MemoryStream();

                    // Disposing the writer flushes it, so the MemoryStream is complete before it
                    // is copied.
                    using (XmlWriter writer = XmlWriter.Create(memoryStream))
                    {
                        serializer1.WriteObject(writer, labelFileObject.ViewmodelList.ToList());
                    }

                    // CopyStream rewinds the MemoryStream, which the writer left positioned at its
                    // end.
                    CopyStream(memoryStream, documentPart.GetStream());
                    Logger.Debug(string.Format("Label objects serialized to XML file."));

                    #endregion

                    #region Serialize the Size Constraints

                    Logger.Debug(string.Format("Serializing label file size constraints to XML file."));

                    resourceUri = PackUriHelper.CreatePartUri(new Uri(PackagePartSizeFilename, UriKind.Relative));
                    documentPart = package.CreatePart(resourceUri, "text/xml");

                    MemoryStream memoryStream2 = new MemoryStream();

                    using (XmlWriter writer = XmlWriter.Create(memoryStream2))
                    {
                        writer.WriteStartDocument();
                        
                        // Writes LabelFileInformation holding LabelFileVersion with its Version,
                        // then LabelSizeConstraints with SizesInPts and SizesInCentimeters, each
                        // holding Width and Height.
                        writer.WriteStartElement(_labelFileInformation);

                        writer.WriteStartElement(_LabelFileVersion);
                        writer.WriteElementString(_ElementStringVersion, labelFileObject.LabelFileVersion.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement(_labelSizeConstraints);

                        writer.WriteStartElement(_sizesInPts);
                        // The invariant culture always writes a dot as the decimal separator, so
                        // Load parses these values with the invariant branch.
                        writer.WriteElementString(_ElementStringWidth, labelFileObject.LabelWidth.ToString(CultureInfo.InvariantCulture));
                        writer.WriteElementString(_ElementStringHeight, labelFileObject.LabelHeight.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        // Centimeters are derived by dividing the point size by SizeRelation: a
                        // 400-point width gives about 12 cm. Load reads only the point values.
                        double cmWidth = labelFileObject.LabelWidth / SizeRelation;
                        double cmHeight = labelFileObject.LabelHeight / SizeRelation;

                        writer.WriteStartElement(_sizesInCentimeters);
                        writer.WriteElementString(_ElementStringWidth, cmWidth.ToString(CultureInfo.InvariantCulture));
                        writer.WriteElementString(_ElementStringHeight, cmHeight.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        writer.WriteEndElement();

                        writer.WriteEndElement();

                        writer.WriteEndDocument();
                    }
                    
                    CopyStream(memoryStream2, documentPart.GetStream());
                    Logger.Debug(string.Format("Label file size constraints serialized to XML file."));

                    #endregion

                    // Only reached when both parts were written without an exception.
                    saved = true;

                    Logger.Debug(string.Format("Label template file package saved to stream."));

                }
                catch (Exception ex)
                {
                    // The exception is not rethrown; the method returns false instead.
                    Logger.Error(string.Format("An error occurred saving package file to stream. Message was: {0}", ex.Message));
                }
            }

            // The package is closed first, which writes the zip to the stream, and then the stream
            // is disposed, so a caller cannot reuse a stream after passing it here.
            SaveStream.Dispose();

            return saved;
        }  

        /// <summary>
        /// Saves the collection of canvasitems into a package(file).
        /// </summary>
        /// <param name="labelFileObject">Label file to save.</param>
        public static bool Save(LabelFileObject labelFileObject)
        {
            bool saved = false;

            // A new path creates the file; for an existing path the package is written beside
            // the file and replaces it only when it was saved.
            if (!System.IO.File.Exists(labelFileObject.Filename))
            {
                #region Create new file

                try
                {
                    Logger.Info(string.Format("Trying to save label template file: {0}", labelFileObject.Filename));
                    // File.Create opens a stream that Save(Stream, LabelFileObject) disposes, so
                    // no stream stays open after the call.
                    saved = Save(File.Create(labelFileObject.Filename), labelFileObject);
                    Logger.Info(string.Format("Label template file successfully saved to file: {0}", labelFileObject.Filename));
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format(@"Could not save label-template-file: {0}. File could not be created. Message is: {1}", labelFileObject.Filename, ex.Message));
                    throw new System.IO.IOException(string.Format(@"Could not save label-template-file: {0}. File could not be created. Message is: {1}", labelFileObject.Filename, ex.Message));
                }

                #endregion
            }
            else if (System.IO.File.Exists(labelFileObject.Filename))
            {
                #region Delete and save file

                try
                {
                    Logger.Info(string.Format("Trying to replace old label template file: {0}", labelFileObject.Filename));

                    // The old file stays until the new package is complete, so a save that fails
                    // leaves the old version on disk.
                    string newFilename = labelFileObject.Filename + ".new";
                    saved = Save(File.Create(newFilename), labelFileObject);
                    if (saved)
                    {
                        System.IO.File.Replace(newFilename, labelFileObject.Filename, null);
                        Logger.Info(string.Format("Old label template file replaced: {0}", labelFileObject.Filename));
                    }
                    else
                    {
                        System.IO.File.Delete(newFilename);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format(@"Could not save label-template-file: {0}. File could not be opened for writing. Message is: {1}", labelFileObject.Filename, ex.Message));
                    throw new System.IO.IOException(string.Format(@"Could not save label-template-file: {0}. File could not be opened for writing. Message is: {1}", labelFileObject.Filename, ex.Message));
                }

                #endregion
            }

            // Whichever branch ran, a file must now exist at the path; otherwise an IOException is
            // thrown.
            if (!System.IO.File.Exists(labelFileObject.Filename))
            {
                Logger.Error(string.Format(@"Could not save label-template-file: {0}. File was not created.", labelFileObject.Filename));
                throw new System.IO.IOException(string.Format(@"Could not save label-template-file: {0}. File was not created.", labelFileObject.Filename));
            }

            // Returns false when the file exists but serializing into it failed.
            return saved;
        }
        #endregion

        #endregion

    }
}
