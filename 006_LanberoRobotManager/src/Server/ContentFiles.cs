/*
 * Builds a table of contents of a medium's images and writes it at the same time as a text file,
 * an HTML file and a PDF in one directory. ContentFiles creates one writer per format, sends each
 * entry to all three through WriteEntry, then closes them and returns the three file paths. An
 * entry is an EntryType plus two text lines. ContentWriterBase maps the type to one abstract
 * method per kind, and each writer lays that kind out in its own way. The text and HTML writers
 * stream to disk as entries arrive, while the PDF writer builds a document in memory and renders
 * and saves it only when closed. WriteContent closes every writer, so one instance supports a
 * single WriteContent call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Annotations.Storage;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Shapes;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Owns the three format writers for one medium and the list of their output paths.
    /// </summary>
    public class ContentFiles
    {
        private TextFileContentWriter _TextFile;
        private PDFFileContentWriter _PDFFile;
        private HTMLFileContentWriter _HTMLFile;

        /// <summary>
        /// Paths in the order text, PDF, HTML; WriteContent returns this list.
        /// </summary>
        private List<string> _ContentFileList;

        /// <summary>
        /// Source of the SopInstances that WriteContent groups into patients, studies and series.
        /// </summary>
        Medium _medium;

        /// <summary>
        /// Directory must already exist. The text and HTML writers open their StreamWriter here,
        /// creating or overwriting Content.txt and Content.html, while Content.pdf is written only
        /// when the writers are closed.
        /// </summary>
        public ContentFiles(Medium medium, string Directory)
        {
            _medium = medium;

            ///////////////////////////////////////////////////////////////////////
            // create list of filenames of content files
            ///////////////////////////////////////////////////////////////////////
            //
            _ContentFileList = new List<string>();

            ///////////////////////////////////////////////////////////////////////
            //create content files
            ///////////////////////////////////////////////////////////////////////
            //
            _TextFile = new TextFileContentWriter(Directory);
            _PDFFile = new PDFFileContentWriter(Directory);
            _HTMLFile = new HTMLFileContentWriter(Directory);

            ///////////////////////////////////////////////////////////////////////
            // add filenames of content files to list
            ///////////////////////////////////////////////////////////////////////
            //
            _ContentFileList.Add(_TextFile.Filename);
            _ContentFileList.Add(_PDFFile.Filename);
            _ContentFileList.Add(_HTMLFile.Filename);
        }


        /// <summary>
        /// Emits a fixed layout: a page line with the creation date, a summary line per patient,
        /// then each patient again followed by its studies and, under each study, its series.
        /// Example: patient A with study S1 (two series) and study S2, and patient B with one
        /// study, gives A and B in the summary, then A, S1, its two series, S2, B and B's study.
        /// </summary>
        public List<string> WriteContent()
        {
            // Uses the current culture's short date format, unlike the patient, study and series
            // dates, which use the ShortDateFormat setting.
            WriteEntry(EntryType.PageEntry, "This content file was created by Hipax Robot-Manager on " + DateTime.Today.ToShortDateString(),""); 
            // Counts every SopInstance on the medium across all patients. The second line is empty
            // because primary-info entries use only the first.
            WriteEntry(EntryType.PrimaryInfo, "This medium contains " + _medium.SopInstances.Count().ToString() + " image(s) belonging to the following patient(s): ", "");

            // Deferred query: both loops below enumerate it, and each enumeration groups the
            // instances again. Groups come out in the order their names first appear. Instances
            // with the same PatientName share one group even if their PatientId differs.
            var pa =
                from p in _medium.SopInstances
                group p by p.PatientName
                    into g
                    select g;

            foreach (var p in pa)
            {
                // A group always has at least one element, so ElementAt(0) cannot fail. Name, ID
                // and birthdate are taken from the group's first instance.
                string name = p.ElementAt(0).PatientName;

                // "-" is printed when the first instance has no birthdate; otherwise the date uses
                // the ShortDateFormat setting.
                string birthdate = "-";
                if (p.ElementAt(0).PatientsBirthdate != null)
                    birthdate = p.ElementAt(0).PatientsBirthdate.Value.Date.ToString(Properties.Settings.Default.ShortDateFormat);

                // p.Count() is this patient's image count; for example, three instances under one
                // name print "Total no. of images: 3".
                WriteEntry(
                        EntryType.PatientEntry,
                        "Patient's Name: " + PersonNameEx.Format(name) + "   (with ID: " + p.ElementAt(0).PatientId + ")",
                        "Date of Birth: " + birthdate + "  Total no. of images: " + p.Count().ToString()
                    );
            }

            WriteEntry(EntryType.PrimaryInfo, "This medium contains explicitly the following studies of these patient(s): ", "");

            // Second pass over the same grouping. The patient line is repeated so that its studies
            // and series follow directly beneath it.
            foreach (var p in pa)
            {
                string name = p.ElementAt(0).PatientName;

                string birthdate = "-";
                if (p.ElementAt(0).PatientsBirthdate != null)
                    birthdate = p.ElementAt(0).PatientsBirthdate.Value.Date.ToString(Properties.Settings.Default.ShortDateFormat);

                WriteEntry(EntryType.PatientEntry,
                            "Patient's Name: " + PersonNameEx.Format(name) + "   (with ID: " + p.ElementAt(0).PatientId + ")",
                            "Date of Birth: " + birthdate + "  Total no. of images: " + p.Count().ToString());

                //group by studies, 
                var studies = p.GroupBy(s => s.StudyInstanceUid);

                // Within this patient, studies are split by StudyInstanceUid in order of first
                // appearance. Description and date come from the study's first instance, with "-"
                // when the date is null.
                foreach (var studyGroup in studies)
                {
                    string studyDate = "-";
                    if (studyGroup.ElementAt(0).StudyDate != null)
                        studyDate = studyGroup.ElementAt(0).StudyDate.Value.Date.ToString(Properties.Settings.Default.ShortDateFormat);

                    WriteEntry(EntryType.StudyEntry,
                    "Study-Entry: " + studyGroup.ElementAt(0).StudyDescription + ",  date of study: " + studyDate, "No. of images in study: " + studyGroup.Count().ToString());

                    //group series in study
                    var series = studyGroup.GroupBy(s => s.SeriesInstanceUid);
   
                    // Series are split by SeriesInstanceUid inside the study. Modality,
                    // description and date come from the first instance, and the count covers only
                    // that series.
                    foreach (var serieGroup in series)
                    {
                        string serieDate = "-";
                        if (serieGroup.ElementAt(0).SeriesDate != null)
                            serieDate = serieGroup.ElementAt(0).SeriesDate.Value.Date.ToString(Properties.Settings.Default.ShortDateFormat);
                        
                        WriteEntry(EntryType.SerieEntry,
                        "Serie-Entry: " + serieGroup.ElementAt(0).SeriesDescription + ",  date of serie: " + serieDate, "Modality: " + serieGroup.ElementAt(0).Modality + ",  no. of images in serie: " + serieGroup.Count().ToString());
                    }
                }
            }

            // Every entry must be written before this point, because closing appends the HTML end
            // tags and renders and saves the PDF. If closing throws, no list is returned.
            CloseFiles();

            return _ContentFileList;
        }
 

        //WriteEntry to all content files; the exceptional line in the HTML-format was solved so I did not need to
        //treat the NotSupportedException here
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        private void WriteEntry(EntryType Type, string EntryLine1, string EntryLine2) 
        {
            // Each entry goes to text, PDF and HTML in that order. An exception from one writer
            // skips the later writers for this entry and propagates out of WriteContent.
            _TextFile.WriteEntry(Type, EntryLine1, EntryLine2);
            _PDFFile.WriteEntry(Type, EntryLine1, EntryLine2);
            _HTMLFile.WriteEntry(Type, EntryLine1, EntryLine2);
        }

        //CloseFile for all content files
        /////////////////////////////////////////////////
        private void CloseFiles()
        {
            _TextFile.CloseFile();
            // The finally makes sure the HTML writer gets its closing tags and releases its file
            // even when PDF rendering or saving throws. The PDF exception still propagates.
            try
            {
                _PDFFile.CloseFile();
            }
            finally
            {
                _HTMLFile.CloseFile();
            }
        }

    }



    //provides common content for the writer
    ////////////////////////////////////////
    public abstract class ContentWriterBase
    {
        /// <summary>
        /// Full path of the output file, set by each writer's constructor. ContentFiles reads it
        /// right after construction.
        /// </summary>
        public string Filename;

        public abstract void WritePageEntry(string EntryLine1, string EntryLine2);
        public abstract void WritePrimaryInfoEntry(string EntryLine1, string EntryLine2);
        public abstract void WritePatientEntry(string EntryLine1, string EntryLine2);
        public abstract void WriteStudyEntry(string EntryLine1, string EntryLine2);
        public abstract void WriteSerieEntry(string EntryLine1, string EntryLine2);
        public abstract void WriteImageEntry(string EntryLine1, string EntryLine2);
        public abstract void WriteHeaderEntry(string EntryLine1, string EntryLine2);
        public abstract void WriteFooterEntry(string EntryLine1, string EntryLine2);
        public abstract void CloseFile();

        /// <summary>
        /// Maps an EntryType to the matching abstract method, and a value not listed falls to the
        /// default and writes nothing. Every writer ignores the second line for page, primary-info
        /// and image entries.
        /// </summary>
        public void WriteEntry(EntryType Type, string EntryLine1, string EntryLine2)
        {
            switch (Type)
            {
                case EntryType.PageEntry:
                    WritePageEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.PrimaryInfo:
                    WritePrimaryInfoEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.PatientEntry:
                    WritePatientEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.StudyEntry:
                    WriteStudyEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.SerieEntry:
                    WriteSerieEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.ImageEntry:
                    WriteImageEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.HeaderEntry:
                    WriteHeaderEntry(EntryLine1, EntryLine2);
                    break;

                case EntryType.FooterEntry:
                    WriteFooterEntry(EntryLine1, EntryLine2);
                    break;

                default:
                    break;
            }
        }
    }

    //writes Content as text-file
    /////////////////////////////////////////////////////////////////////////////////////
    public class TextFileContentWriter : ContentWriterBase
    {
        /// <summary>
        /// Opened in the constructor and held until CloseFile. Lines are appended in call order.
        /// </summary>
        private TextWriter _contentFile;

        public TextFileContentWriter(string mediumContentPath)
        {
            string filename = System.IO.Path.Combine(mediumContentPath, "Content.txt");
    
            // StreamWriter creates the file, or overwrites an existing Content.txt.
            _contentFile = new StreamWriter(filename);
            Filename = filename;
        }

        public override void WritePageEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine(EntryLine1);
            _contentFile.WriteLine("");
        }

        /// <summary>
        /// Two blank lines before and one after set this heading apart from the preceding patient
        /// lines.
        /// </summary>
        public override void WritePrimaryInfoEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("");
            _contentFile.WriteLine("");
            _contentFile.WriteLine(EntryLine1);
            _contentFile.WriteLine("");
        }

        public override void WritePatientEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine(EntryLine1);
            _contentFile.WriteLine(EntryLine2);
            _contentFile.WriteLine("");
        }

        /// <summary>
        /// The dash sits after three spaces and the second line starts after five, under the text
        /// that follows "- ". Series use six and eight spaces, and images use nine.
        /// </summary>
        public override void WriteStudyEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("");
            _contentFile.WriteLine("   - " + EntryLine1);
            _contentFile.WriteLine("     " + EntryLine2);
            _contentFile.WriteLine("");
        }

        public override void WriteSerieEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("");
            _contentFile.WriteLine("      - " + EntryLine1);
            _contentFile.WriteLine("        " + EntryLine2);
            _contentFile.WriteLine("");
        }

        public override void WriteImageEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("         - " + EntryLine1);
        }

        public override void WriteHeaderEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException(); 
        }

        public override void WriteFooterEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException(); 
        }

        public override void CloseFile()
        {
            //close StreamWriter
            _contentFile.Close();
        }

    }

    //writes Content as HTML-file
    /////////////////////////////////////////////////////////////////////////////////////
    public class HTMLFileContentWriter : ContentWriterBase
    {
        private TextWriter _contentFile;

        /// <summary>
        /// The head and the opening BODY tag are written at once. The file stays incomplete HTML
        /// until CloseFile appends the closing tags.
        /// </summary>
        public HTMLFileContentWriter(string mediumContentPath)
        {
            string filename = System.IO.Path.Combine(mediumContentPath, "Content.html");

            _contentFile = new StreamWriter(filename);
            Filename = filename;

            _contentFile.WriteLine("<HTML>");
            _contentFile.WriteLine("<HEAD>");
            _contentFile.WriteLine("<TITLE>");
            _contentFile.WriteLine("Hipax Robot-Manager HTML content-file");
            _contentFile.WriteLine("</TITLE>");
            _contentFile.WriteLine("</HEAD>");
            _contentFile.WriteLine("<BODY BGCOLOR='#FFFFFF'>");
        }

        /// <summary>
        /// Escapes characters such as &lt;, &gt; and &amp; in entry text, so names or descriptions
        /// containing them show as text instead of being read as markup. Tag literals around the
        /// text are written unescaped.
        /// </summary>
        private static string Encode(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// Opens a &lt;p&gt; that stays unclosed here; CloseFile writes the matching &lt;/p&gt;.
        /// </summary>
        public override void WritePageEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("<p>" + Encode(EntryLine1) + "<br>");
            _contentFile.WriteLine("");
        }

        public override void WritePrimaryInfoEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("");
            _contentFile.WriteLine("");
            _contentFile.WriteLine("<h1>" + Encode(EntryLine1) + "</h1><br>");
        }

        public override void WritePatientEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("<h2>" + Encode(EntryLine1) + "<br>");
            _contentFile.WriteLine(Encode(EntryLine2) + "</h2>");
        }

        /// <summary>
        /// Each study is its own one-item list inside an h3. Series and images are nested two and
        /// three lists deep so they indent beneath it.
        /// </summary>
        public override void WriteStudyEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("<h3><ul> <li>" + Encode(EntryLine1) + "<br>");
            _contentFile.WriteLine(Encode(EntryLine2) + "</li> </ul></h3>");
        }

        public override void WriteSerieEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("<ul><ul><li>" + Encode(EntryLine1) + "<br>");
            _contentFile.WriteLine(Encode(EntryLine2) + "</li></ul></ul>");
        }

        public override void WriteImageEntry(string EntryLine1, string EntryLine2)
        {
            _contentFile.WriteLine("<ul><ul><ul><li>" + Encode(EntryLine1) + "</li></ul></ul></ul>");
        }

        public override void WriteHeaderEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException();
        }

        public override void WriteFooterEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Must be the last call: it appends the closing tags and closes the StreamWriter, after
        /// which further writes throw.
        /// </summary>
        public override void CloseFile()
        {
            _contentFile.WriteLine("</p>");
            _contentFile.WriteLine("</BODY>");
            _contentFile.WriteLine("</HTML>");
            //close StreamWriter
            _contentFile.Close();
        }

    }


    //writes Content as PDF-file using MigraDoc
    /////////////////////////////////////////////////////////////////////////////////////
    public class PDFFileContentWriter : ContentWriterBase
    {
        /// <summary>
        /// Built in memory across all entries; nothing reaches disk until CloseFile.
        /// </summary>
        private MigraDoc.DocumentObjectModel.Document document;
        private MigraDoc.DocumentObjectModel.Section section;
        /// <summary>
        /// The single paragraph that every entry is appended to, so all content shares one font
        /// setup. Line breaks come from the "\n" in the added text.
        /// </summary>
        private MigraDoc.DocumentObjectModel.Paragraph paragraph;

        public PDFFileContentWriter(string mediumContentPath)
        {
            string filename = System.IO.Path.Combine(mediumContentPath, "Content.pdf");
            Filename = filename;

            document = new MigraDoc.DocumentObjectModel.Document();
            document.Info.Title = "Created by Hipax Robot Manager 2010";
            document.Info.Author = "Hipax Robot Manager";

            section = document.AddSection();
            // MigraDoc 6 keeps the document's default page setup fixed: the section takes the format.
            section.PageSetup.PageFormat = MigraDoc.DocumentObjectModel.PageFormat.A4;
            paragraph = section.AddParagraph();

            // The font is set on the paragraph format and so applies to all text added later:
            // black Verdana at 11 points.
            paragraph.Format.Font.Color = MigraDoc.DocumentObjectModel.Colors.Black;
            paragraph.Format.Font.Name= "Verdana";
            paragraph.Format.Font.Size= MigraDoc.DocumentObjectModel.Unit.FromPoint(11);
        }

        public override void WritePageEntry(string EntryLine1, string EntryLine2)
        {
            paragraph.AddFormattedText( EntryLine1 + "\n\n", MigraDoc.DocumentObjectModel.TextFormat.NotBold);
        }

        public override void WritePrimaryInfoEntry(string EntryLine1, string EntryLine2)
        {
            // The only bold entry kind. The leading newline separates it from the text before it.
            paragraph.AddFormattedText("\n" + EntryLine1 + "\n\n", MigraDoc.DocumentObjectModel.TextFormat.Bold);
        }

        public override void WritePatientEntry(string EntryLine1, string EntryLine2)
        {
            // Patient lines carry no indent; study, series and image lines below use growing
            // leading spaces to imitate the text file's layout.
            paragraph.AddFormattedText(EntryLine1 + "\n",  MigraDoc.DocumentObjectModel.TextFormat.NotBold);
            paragraph.AddFormattedText(EntryLine2 + "\n\n", MigraDoc.DocumentObjectModel.TextFormat.NotBold);
        }

        public override void WriteStudyEntry(string EntryLine1, string EntryLine2)
        { 
            paragraph.AddFormattedText("   - " + EntryLine1 + "\n",  MigraDoc.DocumentObjectModel.TextFormat.NotBold);
            paragraph.AddFormattedText("     " + EntryLine2 + "\n\n",  MigraDoc.DocumentObjectModel.TextFormat.NotBold);
        }

        public override void WriteSerieEntry(string EntryLine1, string EntryLine2)
        { 
            paragraph.AddFormattedText("       - " + EntryLine1 + "\n", MigraDoc.DocumentObjectModel.TextFormat.NotBold);
            paragraph.AddFormattedText("         " + EntryLine2 + "\n\n", MigraDoc.DocumentObjectModel.TextFormat.NotBold);
        }

        public override void WriteImageEntry(string EntryLine1, string EntryLine2)
        {
            paragraph.AddFormattedText("           - " + EntryLine1 + "\n",  MigraDoc.DocumentObjectModel.TextFormat.NotBold);
        }

        public override void WriteHeaderEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException(); 
        }

        public override void WriteFooterEntry(string EntryLine1, string EntryLine2)
        {
            throw new NotImplementedException(); 
        }

        /// <summary>
        /// Renders the accumulated document and saves it to Filename. A render failure is rethrown
        /// as a plain Exception whose message contains the original message, while a failure in
        /// Save propagates unchanged.
        /// </summary>
        public override void CloseFile()
        {
            const bool unicode = true;
            const PdfSharp.Pdf.PdfFontEmbedding embedding = PdfSharp.Pdf.PdfFontEmbedding.Default;

            // Passing true makes the renderer write Unicode text, so non-ASCII characters in names
            // are kept.
            MigraDoc.Rendering.PdfDocumentRenderer _pdfRenderer = new MigraDoc.Rendering.PdfDocumentRenderer(unicode);
                
            _pdfRenderer.Document = document;
            try
            {
                _pdfRenderer.RenderDocument();
            }
            catch (Exception ex)
            {
                throw new Exception("Exception occurred while trying to render PDF-content-file for medium. Original message was: " +
                    ex.Message);
            }

            //save
            _pdfRenderer.PdfDocument.Save(Filename);
        }

    }
}
