/*
 * Renders a stored label template either into an image file or into a live canvas that the caller
 * can display. Both public methods run the same steps. PrepareObjects builds a fresh canvas view
 * and a render-mode viewmodel. The template's items are then added to it, and two red demo notices
 * follow when the caller passes false for licensing. RenderLabelFiles then lays the canvas out at
 * label size and scales it through a Viewbox into a square bitmap. It encodes that bitmap to disk
 * and releases everything through DisposeObjects. The canvas and viewmodel live in static fields
 * that every call overwrites, so calls must not overlap.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lanbero.LabelEditor.View;
using Lanbero.LabelEditor.Viewmodel;
using log4net.Appender;
using System.Windows.Xps;
using System.Printing;
using Microsoft.Win32;
namespace Lanbero.LabelEditor.Code
{
    /// <description>Export class for external applications.</description>
    public static class ExternalLabel
    {
        /// <summary>
        /// LogManager.
        /// </summary>
        private static ILog Logger = log4net.LogManager.GetLogger(typeof(ExternalLabel));

        /// <summary> Main designer canvas instance.</summary>
        private static DesignerCanvasViewmodel designerCanvasViewmodel;

        /// <summary>To avoid error controls must be in any visual tree for measuring.</summary>
        private static Grid MeasuringGrid = new Grid();

        /// <summary> Designer canvas view used for rendering.</summary>
        private static DesignerCanvasView myDesignerCanvas;

        /// <summary>List of assigned PropertyTableItems.</summary>
        /// <remarks> PropertyTableItems in resource dictionary will loosed after disposing in using methods. Use this reference isnead.</remarks>
        private static System.Collections.Generic.IEnumerable<Lanbero.LabelEditor.Viewmodel.PropertyTableItem> PTableIEnumarable;
  
        /// <summary> Preperation stuff of canvas DesignerCanvas.</summary>
        private static void PrepareObjects()
        {
            // Each call makes a new view and replaces the static reference. Only DisposeObjects
            // cleans up a view, so a view left in place by an earlier call is simply dropped here.
            myDesignerCanvas = new DesignerCanvasView();
            myDesignerCanvas.Background = new SolidColorBrush(Colors.White);


            // These three dictionaries must be merged before the lookups below, because
            // "Dynamic_Fields" and "Dynamic_Tables" are resolved through the view's merged
            // resources.
            ResourceDictionary myComponentResources = new ResourceDictionary();
            myComponentResources.Source = new Uri("Lanbero.LabelEditor;component/Resources/DataTemplatesItemsViewmodels.xaml", UriKind.RelativeOrAbsolute);
            myDesignerCanvas.Resources.MergedDictionaries.Add(myComponentResources);

            ResourceDictionary myComponentResources1 = new ResourceDictionary();
            myComponentResources1.Source = new Uri("Lanbero.LabelEditor;component/Resources/PropertyItemsDefinitions.xaml", UriKind.RelativeOrAbsolute);
            myDesignerCanvas.Resources.MergedDictionaries.Add(myComponentResources1);

           ResourceDictionary myComponentResources2 = new ResourceDictionary();
            myComponentResources2.Source = new Uri("Lanbero.LabelEditor;component/Resources/PropertyTableItemsDefinitions.xaml", UriKind.RelativeOrAbsolute);
            myDesignerCanvas.Resources.MergedDictionaries.Add(myComponentResources2);

            // If the key is missing or is not an ArrayList, "as" yields null and Cast throws
            // ArgumentNullException. Cast is lazy, so its items are read when the viewmodel
            // enumerates them.
            IEnumerable<PropertyItem> iEnumarable = (myDesignerCanvas.Resources["Dynamic_Fields"] as System.Collections.ArrayList).Cast<PropertyItem>();

            // The table items are taken from the first call's dictionary only and reused on every
            // later call. The field items, by contrast, are read fresh each time.
            if (PTableIEnumarable == null)
            {
                PTableIEnumarable = (myDesignerCanvas.Resources["Dynamic_Tables"] as System.Collections.ArrayList).Cast<PropertyTableItem>();
            }
                 
            designerCanvasViewmodel = new DesignerCanvasViewmodel(iEnumarable, PTableIEnumarable, ViewmodelUsingMode.RenderMode);
            myDesignerCanvas.DataContext = designerCanvasViewmodel;
        }

        /// <summary> Cleanup stuff of canvas DesignerCanvas.</summary>
        private static void DisposeObjects()
        {
            // The view is cleaned up first, then its DataContext is detached, and only then is the
            // viewmodel disposed. LabelFileIO is closed last, after Load was used in the calling
            // method.
            myDesignerCanvas.Cleanup();
            myDesignerCanvas.DataContext = null;
            designerCanvasViewmodel.Dispose();
            LabelFileIO.Close();
        }


        /// <description>Place unlicensed version advices.</description>
        private static void AddUnlicensedLabels(DesignerCanvasViewmodel canvasViewmodel)
        {
            Logger.DebugFormat("Placing demo version labels.");
            // Two identical notices are placed at X 0, at Y 100 and Y 300 on the label's layout
            // units. They are added after all template items.
            StaticTextLabelViewmodel staticTextItem = new StaticTextLabelViewmodel();
            staticTextItem.X = 0;
            staticTextItem.Y = 100;
            staticTextItem.Visibility = Visibility.Visible;
            staticTextItem.FontFamily = "Arial";
            staticTextItem.FontStyle = "Normal";
            staticTextItem.FontWeight = "Bold";
            staticTextItem.FontSize = 12;
            staticTextItem.Foreground = "#FFFF3333";
            staticTextItem.Text = "Unlicensed Demo Version - Unlicensed Demo Version - Unlicensed Demo Version";
            canvasViewmodel.AddItem(staticTextItem);

            StaticTextLabelViewmodel staticTextItem2 = new StaticTextLabelViewmodel();
            staticTextItem2.X = 0;
            staticTextItem2.Y = 300;
            staticTextItem2.Visibility = Visibility.Visible;
            staticTextItem2.FontFamily = "Arial";
            staticTextItem2.FontStyle = "Normal";
            staticTextItem2.FontWeight = "Bold";
            staticTextItem2.FontSize = 12;
            staticTextItem2.Foreground = "#FFFF3333";
            staticTextItem2.Text = "Unlicensed Demo Version - Unlicensed Demo Version - Unlicensed Demo Version";
            canvasViewmodel.AddItem(staticTextItem2);
        }

        /// <description>Render ViewBox to file.</description>
        private static void RenderViewBoxToFile(string OutputFilename, int Resolution, int Dpi, string LabelBitmapType, Func<string, string> PDFWriterCallback, Viewbox viewBox)
        {
            // create a placeholder for our resized image
            RenderTargetBitmap rtb = new RenderTargetBitmap(Resolution, Resolution, Dpi, Dpi, PixelFormats.Pbgra32);

            // render the visual source into the placeholder
            rtb.Render(viewBox as Visual);
            // The bitmap is always square, Resolution pixels per side, whatever the label's aspect
            // ratio.
            BitmapSource rtb_source = rtb;

            // create an encoder and pass it the resized image
            BitmapEncoder encoder;
            // The type is matched by substring after upper-casing, with JPEG tested first. For
            // example, ".png" matches PNG, but ".jpg" does not contain "JPEG" and falls through to
            // the final JPEG branch anyway. An unknown type such as ".gif" also gives JPEG, and a
            // null type throws at ToUpper.
            if (LabelBitmapType.ToUpper().Contains("JPEG"))
            {
                encoder = new JpegBitmapEncoder();
            }
            else if (LabelBitmapType.ToUpper().Contains("PNG"))
            {
                encoder = new PngBitmapEncoder();
            }
            else if (LabelBitmapType.ToUpper().Contains("BMP"))
            {
                encoder = new BmpBitmapEncoder();
            }
            else if (LabelBitmapType.ToUpper().Contains("PDF"))
            {
                // The PDF type still writes PNG bytes to OutputFilename. Turning that into a
                // document is left to the callback below.
                encoder = new PngBitmapEncoder();
            }
            else
            {
                encoder = new JpegBitmapEncoder();
            }

            Logger.DebugFormat("Label image renderered to resolution{0}.", Resolution);
            encoder.Frames.Add(BitmapFrame.Create(rtb_source));

            // save the result to the specified path
            using (FileStream stream = File.Create(OutputFilename))
            {
                encoder.Save(stream);
                stream.Close();
            }

            // The callback receives the already written image path and its return value is
            // ignored. It runs only for a PDF type and a non-null delegate, and any exception from
            // it propagates after the file exists.
            if (LabelBitmapType.ToUpper().Contains("PDF"))
            {
                Logger.Debug("Label output format is .pdf - label rendered to portable document format.");
                if (PDFWriterCallback != null) { PDFWriterCallback(OutputFilename); }
                
            }
            Logger.DebugFormat("Rendering of label image successfully done.");

        }

        /// <summary> Main label rendering method, usable in external applications. </summary>
        /// <param name="medium">An additional optional parameter of type [object] for consistant identification in other application parts.</param>
        /// <param name="LabelTemplateFilename">Path to label template file.</param>
        /// <param name="OutputFilename">Path to output bitmap address.</param>
        /// <param name="Resolution">Resolution of output bitmap. [Pixel]. Values: for screen or dry printing: (50 - 100), for high resolution printing: (> 100).</param>
        /// <param name="Dpi">DPI of output bitmap [DPI-Sets/Inch]. Values: for screen: 100, for printing >= 300.</param>
        /// <param name="LabelBitmapType">Define output output file extension. Values: .jpg | .png| .bmp | .pdf</param> 
        /// <param name="dynamicDataResolver">.net delegate to method returning filename of dynamic data.
        /// <para> Resolve filename or query string to a List of filenames with subdefinition. First element is the parent filename.</para>      
        /// <para> Example: FolderName/Parent.png|FolderName/EigenfarbeMain.jpg|FolderName/Ohrformen.jpg</para>
        /// </param>
        /// <param name="PDFWriterCallback">Optional .net delegate to method processing pdf writer to physical device.</param> 
        /// <param name="isLicensedVersion">Set this parameter to 'true' if used in a licensed application for LabelEditor. In this case label unlicensed advises will not rendered.</param>
        public static void RenderLabelFiles(object medium, string LabelTemplateFilename, string OutputFilename, int Resolution, int Dpi, string LabelBitmapType, Func<object, string, List<string>> dynamicDataResolver, Func<string, string> PDFWriterCallback, bool isLicensedVersion)
        {
            // This overwrites the shared static canvas and viewmodel, so a concurrent or nested
            // call would render into the wrong objects.
            PrepareObjects();
            designerCanvasViewmodel.DynamicDataResolver = dynamicDataResolver;
            designerCanvasViewmodel.Medium = medium;
            Logger.Debug("Loading label file.");          
            try
            {
                LabelFileObject o = LabelFileIO.Load(LabelTemplateFilename);

                if (o == null)
                {
                    // Thrown inside the try block, so the finally block still runs DisposeObjects.
                    throw new Exception("Could not load Label-File.");
                }

                foreach (DesignerItemViewmodel item in o.ViewmodelList)
                {
                    designerCanvasViewmodel.AddItem(item);
                }

                if (isLicensedVersion == false)
                {
                    AddUnlicensedLabels(designerCanvasViewmodel);
                }


                // Clipping keeps items that extend past the label area out of the bitmap.
                myDesignerCanvas.ClipToBounds = true;
                // The canvas is in no window, so layout never runs by itself. The grid is measured and
                // arranged at the label size so that every item has a size and position before
                // RenderTargetBitmap draws it.
                Grid tempGrid = new Grid();

                tempGrid.Width = o.LabelWidth;
                tempGrid.Height = o.LabelHeight;

                tempGrid.Children.Add(myDesignerCanvas);
                tempGrid.Measure(new Size(o.LabelWidth, o.LabelHeight));
                tempGrid.Arrange(new Rect(0, 0, o.LabelWidth, o.LabelHeight));

                Logger.DebugFormat("Label measured and arranged with label-height {0} and label-width {1} in points.",o.LabelHeight, o.LabelWidth);

                // This converts pixels to device-independent units so the Viewbox exactly covers the
                // bitmap. For example, Resolution 300 at Dpi 300 gives 300 × 96 / 300 = 96 units, and
                // 300 px at 300 dpi is one inch, which is 96 units. Resolution 100 at Dpi 96 gives 100
                // units.
                double ResolutionPixelPerUnits = Resolution * (96d / Dpi);

                Viewbox viewbox = new Viewbox();
                viewbox.Child = tempGrid;
                // Fill stretches each axis independently, so a 400 × 200 label is distorted to fill
                // the square output.
                viewbox.Stretch = Stretch.Fill;
                viewbox.Measure(new Size(ResolutionPixelPerUnits, ResolutionPixelPerUnits));
                viewbox.Arrange(new Rect(0, 0, ResolutionPixelPerUnits, ResolutionPixelPerUnits));

                // A bare filename has an empty directory name, so nothing is created and the file goes
                // to the current directory.
                string outputDirectory = Path.GetDirectoryName(OutputFilename);
                if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }

                RenderViewBoxToFile(OutputFilename, Resolution, Dpi, LabelBitmapType, PDFWriterCallback, viewbox);
            }
            finally
            {
                // This runs whether rendering succeeds or an exception is thrown above.
                DisposeObjects();          
            }
        }

        /// <summary> Method loading label file and returning canvas object.</summary>
        /// <param name="medium">An additional optional parameter of type [object] for consistant identification in other application parts.</param>
        /// <param name="outputCanvas">Will be set to object for canvas control.</param>
        /// <param name="LabelTemplateFilename">Path to label template file.</param>
        /// <param name="dynamicDataResolver">Delegate to method parsing dynamic data (BLOB or filename) depend on delegate property, see member DelegatePropertyTypeEnum</param>
        public static void LoadLabelFile(object medium, out System.Windows.Controls.Canvas outputCanvas, string LabelTemplateFilename, Func<object, string, List<string>> dynamicDataResolver, bool isLicensedVersion)
        {
            // This follows the same setup as RenderLabelFiles, including its null check.
            PrepareObjects();
            designerCanvasViewmodel.DynamicDataResolver = dynamicDataResolver;
            designerCanvasViewmodel.Medium = medium;
            LabelFileObject o = LabelFileIO.Load(LabelTemplateFilename);
            if (o == null)
            {
                DisposeObjects();
                throw new Exception("Could not load Label-File.");
            }
            foreach (DesignerItemViewmodel item in o.ViewmodelList)
            {
                designerCanvasViewmodel.AddItem(item);
            }

            if (isLicensedVersion == false)
            {
                AddUnlicensedLabels(designerCanvasViewmodel);
            }

            // The live static canvas is handed out without DisposeObjects, so its viewmodel and
            // LabelFileIO stay open while the caller shows it. The canvas is not measured or
            // placed in any grid here, so the caller's host must lay it out. A later call to
            // either method replaces the static references but leaves this canvas bound to its own
            // viewmodel.
            outputCanvas = myDesignerCanvas;
        }
    }
}
