/*
 * Runs the media-creation pipeline for a closed order on a background thread. CloseOrder checks
 * that the order has finished collecting data. It then starts a worker thread running
 * CreateAndSubmitNewMedia, passing the order and a callback that decrements ClosingOrdersCounter.
 * The worker reloads the order in its own entity context and moves it through these stages in
 * order: packaging SOP instances into mediums, compiling medium images, optional encryption, and
 * label rendering. It ends by setting ReadyToBurn or Abortable. Each stage runs only while the
 * stored Operation is still below that stage's target, and each stage's progress is saved through
 * SaveCurrentOperationToDB, so a later run of the same order skips stages that already finished.
 * An exception raised inside the stages marks the order Failed in memory and in the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Linq.Expressions;

using log4net;
using MigraDoc.Rendering;
using MigraDoc.DocumentObjectModel;

using Lanbero.LabelEditor.Code;
using Lanbero.RobotDevice;

using Lanbero.RobotManager.Server;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Manager;
using Lanbero.RobotManager.Server.Licensing;

namespace Lanbero.RobotManager.Server
{
   /// <summary>
   /// Class to handle order (process, submit, delete, abort or reburn).
   /// </summary>
   public partial class OrderManager
   {
      #region Private Methods

      #region Callback method

      /// <summary>
      /// Render medium-image to pdf-file.
      /// </summary>
      private string PDFWriterCallbackMethod(string BitmapOutputPath)
      {
         // The PDF goes next to the bitmap, with the same base name and a ".pdf" extension; for
         // example "C:\img\TheLabel.bmp" becomes "C:\img\TheLabel.pdf".
         string OutputString = Path.Combine(Path.GetDirectoryName(BitmapOutputPath), Path.GetFileNameWithoutExtension(BitmapOutputPath) + ".pdf");

         Document MigraDocDocument = new Document();

         // MigraDoc 6 keeps the document's default page setup fixed: the section takes the page setup.
         Section MigraDocSection = MigraDocDocument.AddSection();
         // Zero margins on a 12 cm square page place the image at the page's top-left corner with
         // no border; no size is set on the image itself.
         MigraDocSection.PageSetup.BottomMargin = 0;
         MigraDocSection.PageSetup.TopMargin = 0;
         MigraDocSection.PageSetup.LeftMargin = 0;
         MigraDocSection.PageSetup.RightMargin = 0;
         MigraDocSection.PageSetup.PageHeight = Unit.FromCentimeter(12.0);
         MigraDocSection.PageSetup.PageWidth = Unit.FromCentimeter(12.0);

         // These values only set the PDF's metadata fields; they do not change the rendered page.
         MigraDocDocument.Info.Title = "Created by Norretec Robot Manager 2010";
         MigraDocDocument.Info.Author = "Norretec Robot Manager";

         Paragraph MigraDocParagraph = MigraDocSection.AddParagraph();
         // The bitmap must still exist at this path when RenderDocument runs, because MigraDoc
         // reads the image file during rendering.
         MigraDocParagraph.AddImage(BitmapOutputPath);

         // The true argument asks MigraDoc's renderer for Unicode text encoding.
         PdfDocumentRenderer PDFRenderer = new PdfDocumentRenderer(true);
         PDFRenderer.Document = MigraDocDocument;

         try
         {
            // A rendering failure is rethrown as a plain Exception that carries the original
            // message text. The label renderer that invoked this callback then sees that
            // exception.
            PDFRenderer.RenderDocument();
         }
         catch (Exception exception)
         {
            throw new Exception(String.Format("Exception occurred while trying to render PDF-content-file for medium. Original message was: {0}", exception.Message));
         }

         // Saving is outside the try, so file-write errors propagate as they are thrown. The
         // returned path is the callback's result to the label renderer.
         PDFRenderer.PdfDocument.Save(OutputString);

         return OutputString;
      }

      /// <summary>
      /// Builds the volume id as the order identifier, the letter "X", and the 1-based medium
      /// index; identifier "ABC" with index 2 gives "ABCX2". The id also names the medium's image
      /// directory.
      /// </summary>
      private string CreateVolumeId(Medium medium, int indexOfMedium)
      {
         if (medium == null)
         {
            throw new ArgumentNullException("order");
         }

         // The medium must be attached to an order whose Identifier is non-empty; each missing
         // piece raises its own exception.
         if (medium.Order == null)
         {
            throw new Exception("Failed to resolve Volume Id - No Order assigned.");
         }

         if (String.IsNullOrEmpty(medium.Order.Identifier))
         {
            throw new Exception("Medium.Order.Identifier is not defined.");
         }

         return String.Format("{0}X{1}", medium.Order.Identifier, indexOfMedium);
      }

      /// <summary>
      /// The format string reorders its arguments: year with 4 digits, month and day with 2 digits
      /// each, then "X" and the order id padded to 5 digits. Order 42 therefore ends in "X00042"
      /// after the yyyyMMdd prefix of today's date.
      /// </summary>
      private string CreateOrderIdentifier(Order order)
      {
         if (order == null)
         {
            throw new ArgumentNullException("order");
         }

         // OrderId is below 1 until the order has been saved. AddOrder calls this only after its
         // first SaveChanges for that reason.
         if (order.OrderId < 1)
         {
            throw new InvalidOperationException("Order must be saved to Database.");
         }

         // D5 only pads; ids above 99999 simply produce more digits.
         return String.Format("{2:D4}{1:D2}{0:D2}X{3:D5}",
             DateTime.Today.Day,
             DateTime.Today.Month,
             DateTime.Today.Year,
             order.OrderId);
      }

      #endregion

      /// <summary>
      /// This is the worker-thread entry point started by CloseOrder. The type check below happens
      /// before the try, so a wrong state object throws without running the completion callback.
      /// </summary>
      private void CreateAndSubmitNewMedia(object state)
      {
         var startinfo = state as CloseOrderThreadStartInfo;

         if (startinfo == null)
         {
            throw new Exception("State object must be of type CloseOrderThreadStartInfo.");
         }

         try
         {
            #region Setting Thread default operations

            //Must be done because Worker threads do not support log4net ThreadContext auto inherit
            //Hardcoded to current thread for now.

            Order globalOrder = startinfo.Order;

            // A null order is thrown into the outer catch, which only logs it. The finally block
            // still runs the completion callback.
            if (globalOrder == null)
            {
               throw new ArgumentNullException("Startinfo.Order");
            }

            //...Start Work Thread log4net logging context - will auto remove in the end of Using statement.

            string logThreadContextOrderString = String.Format("Order:{0}", globalOrder.Identifier);

            // Push returns a disposable that pops "Order:<identifier>" when the using block ends,
            // so every log line written by this thread during processing carries the order tag.
            using (log4net.ThreadContext.Stacks["Order"].Push(logThreadContextOrderString))
            {
               #endregion

               #region Processing

               //...use a new RobotManagerEntity - used by other threads also - avoid conflizts.

               using (RobotManagerEntities database = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
               {
                  // These lambdas ask the server for the current state and operation on every
                  // call, not the local entity. An abort requested from another thread is
                  // therefore seen at the next stage boundary.
                  Func<Lanbero.RobotManager.Server.Entities.OrderState> GetCurrentOrderState = () => RobotManagerServer.GetOrderState(globalOrder.OrderId);
                  Func<Lanbero.RobotManager.Server.Entities.Operation> GetCurrentOrderOperation = () => RobotManagerServer.GetCurrentOrderOperation(globalOrder.OrderId);

                  try
                  {
                     Logger.Debug("Processing Order...");

                     // The order is loaded eagerly with its related entities in this thread's own
                     // context. globalOrder is used only for its id and to mirror Operation, State
                     // and Password.
                     Order SelectedOrder = database.Orders
                         .Include("Client")
                         .Include("MediaSizeType")
                         .Include("MediumType")
                         .Include("CoverFormat")
                         .Include("Mediums")
                         .Include("SopInstances")
                         .Where(o => o.OrderId == globalOrder.OrderId).FirstOrDefault();

                     MediaSizeType preferredSize = SelectedOrder.MediaSizeType;

                     MediaSizeType preferredOptionalSize = null;

                     // The selected device comes with its bins and their loaded size types. It may
                     // be null, and then no larger alternative size is searched for.
                     Device currentDevice = database.Devices.Include("DeviceBins").Include("DeviceBins.LoadedMediaSizeType").Where(d => d.IsSelected == true).FirstOrDefault();

                     // The alternative-size search is skipped for backup media, when no device is
                     // selected, or when the order has no requested size; preferredOptionalSize
                     // then stays null.
                     if (!SelectedOrder.MediumType.IsBackupMedium && currentDevice != null && SelectedOrder.MediaSizeType != null)
                     {
                        #region Find Preferred Size for Burn based on device

                        //Find Size-Type suppported from device - preferebl equal requested size but alternatively larger (external) type to be used if requested type not possible (due to gap requirement in last)

                        Logger.DebugFormat("Preferred Medium is '{0}'.", preferredSize.Description);

                        // This query is lazy: input bins not currently acting as output are
                        // filtered only when binsWithMedia is enumerated below.
                        var inputBins = currentDevice.DeviceBins.Where(bin => bin.IsInput == true && bin.IsCurrentRoleOutput == false);

                        foreach (var bin in currentDevice.DeviceBins.OrderBy(b => b.BinNumber))
                        {
                           if (!bin.IsCurrentRoleOutput)
                           {
                              Logger.DebugFormat("Bin#{0}: '{1}' loaded with '{2}'.", bin.BinNumber, bin.Description, (bin.LoadedMediaSizeType != null) ? bin.LoadedMediaSizeType.Description : "<empty>");
                           }
                           else
                           {
                              Logger.DebugFormat("Bin#{0}: is output bin.", bin.BinNumber);
                           }
                        }

                        //Select bin with larger medium.

                        var binsWithMedia = inputBins.Where(bin => bin.LoadedMediaSizeType != null);

                        // Picks the smallest loaded size strictly larger than the requested one. A
                        // 700 MB request with bins holding 4700 MB and 25000 MB media yields 4700
                        // MB. Bins of equal or smaller size are ignored, and no larger bin leaves
                        // null.
                        preferredOptionalSize = binsWithMedia.Where(bin => bin.LoadedMediaSizeType.SizeInMb > preferredSize.SizeInMb).OrderBy(bin => bin.LoadedMediaSizeType.SizeInMb).Select(bin => bin.LoadedMediaSizeType).FirstOrDefault();

                        if (preferredOptionalSize != null)
                        {
                           Logger.DebugFormat("Optional larger Medium is {0}.", preferredOptionalSize.Description);
                        }
                        else
                        {
                           Logger.DebugFormat("No optional larger Medium available.");
                        }

                        #endregion
                     }

                     #region Package Data into counted Mediums

                     // The license is checked before each stage, so losing a license stops
                     // processing between stages. A LicenseException is caught below and marks the
                     // order Failed.
                     CheckLicense(SelectedOrder);

                     // Operation values are compared by their enum order, so this stage runs only
                     // if packaging has not finished and the order is not being aborted.
                     if (GetCurrentOrderOperation() < Operation.DataPackaged
                         && GetCurrentOrderState() != OrderState.Aborting)
                     {
                        CheckLicense(SelectedOrder);

                        // Backup media skip packaging entirely but still advance to DataPackaged
                        // below.
                        if (!SelectedOrder.MediumType.IsBackupMedium)
                        {
                           #region Split Order's sops into Mediums

                           // Both the in-memory order and the database record get the new
                           // operation, so the server's view and the stored row agree.
                           globalOrder.Operation = Operation.PackagingData;
                           SaveCurrentOperationToDB(globalOrder.OrderId, Operation.PackagingData);

                           // SizeOnDisk.Value throws when any SOP instance has no size recorded;
                           // that exception fails the order.
                           long totalSize = SelectedOrder.SopInstances.Sum(sop => sop.SizeOnDisk.Value);

                           Logger.InfoFormat("Packaging {0} SopInstances with a total Size: of {1} into media.", SelectedOrder.SopInstances.Count(), BytesFormater.FormatBytes(totalSize));

                           //aThis adds the Mediums for all Sops by media capacity

                           MediumDataCompiler.CompileMediumCollection(SelectedOrder, preferredSize, preferredOptionalSize);

                           // An order that yields no mediums after packaging is treated as a
                           // failure.
                           if (SelectedOrder.Mediums.Count > 0)
                           {
                              Logger.InfoFormat("DICOM-Data packaged into {0} medium(s)", SelectedOrder.Mediums.Count);
                           }
                           else
                           {
                              throw new Exception("Order contains zero mediums after packacking DICOM-Data into media.");
                           }

                           int indexOfMedium = 1;

                           var selectedDevice = RobotDeviceFactory.GetInstance();

                           #endregion

                           #region Set VolumeId, Create path of medium image and path of medium specific label file

                           // Each medium gets its volume id, an image directory named after that
                           // id under the order's MediaImageDirectory, and a label path "TheLabel"
                           // plus the device's extension inside that directory; for example
                           // "<MediaImageDirectory>\ABCX1\TheLabel<ext>".
                           foreach (Medium medium in SelectedOrder.Mediums)
                           {
                              medium.VolumeId = CreateVolumeId(medium, indexOfMedium);
                              medium.MediumImagePath = Path.Combine(SelectedOrder.MediaImageDirectory, medium.VolumeId);
                              medium.LabelFilePath = Path.Combine(medium.MediumImagePath, "TheLabel" + selectedDevice.LabelFileExtension);

                              indexOfMedium = indexOfMedium + 1;

                              // Mediums are registered with this context one by one and written
                              // together by the single SaveChanges that follows.
                              database.AddToMediums(medium);
                           }

                           database.SaveChanges();

                           Logger.DebugFormat("Mediums saved to database");

                           #endregion
                        }

                        #region Set operation state

                        globalOrder.Operation = Operation.DataPackaged;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.DataPackaged);

                        #endregion
                     }

                     #endregion

                     #region Compile content for all prepared mediums

                     // The second stage builds each medium's image content; it is skipped once
                     // MediaContentCompiled is stored or when an abort is pending.
                     if (GetCurrentOrderOperation() < Operation.MediaContentCompiled
                          && GetCurrentOrderState() != OrderState.Aborting)
                     {
                        CheckLicense(SelectedOrder);

                        #region Compile Medium images based on DICOM data and DICOM Viewer files and script

                        globalOrder.Operation = Operation.CompilingMediaContent;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.CompilingMediaContent);

                        //CreateDirectory create directory - and no exceptin thrown if already exists! (MediaImageDirectory == OrderDataImageDirectory when BackupMedium)
                        Directory.CreateDirectory(SelectedOrder.MediaImageDirectory);

                        RobotDeviceFactory.GetInstance();

                        // The mediums are copied to a list so that IndexOf gives a stable 1-based
                        // position for the log messages.
                        var mediums = SelectedOrder.Mediums.ToList();

                        foreach (Medium medium in mediums)
                        {
                           int mediumIndex = mediums.IndexOf(medium) + 1;

                           Logger.InfoFormat("Creating image of medium #{0} in '{1}'", mediumIndex, medium.MediumImagePath);

                           // A fresh compiler is created for each medium from the order's
                           // settings.
                           MediumCompiler compiler = MediumCompilerFactory.CreateMediumCompiler(SelectedOrder);

                           compiler.CompileMedium(medium);
                        }

                        Logger.DebugFormat("Images of {0} medium(s) created.", mediums.Count);

                        globalOrder.Operation = Operation.MediaContentCompiled;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.MediaContentCompiled);

                        #endregion
                     }

                     #endregion

                     #region Encrypt mediums if specified

                     // Encryption runs only for encrypted orders. Unencrypted orders stay at
                     // MediaContentCompiled, which is still below LabelCreated, so the label stage
                     // runs next either way.
                     if (SelectedOrder.IsEncrypted && GetCurrentOrderOperation() < Operation.MediaContentEncrypted && GetCurrentOrderState() != OrderState.Aborting)
                     {
                        CheckLicense(SelectedOrder);

                        globalOrder.Operation = Operation.EncryptingMediaContent;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.EncryptingMediaContent);

                        //Get letter-count from db

                        Values letterCount = database.Values.Where(v => v.Name.ToLower().Contains("PasswordLetterCount".ToLower())).FirstOrDefault();

                        //This should never be null! - If it appears to be null silent recover to fixed default on 8 letter

                        int letterCountNumber = 8;
                        // The letter count comes from the first Values row whose name contains
                        // "PasswordLetterCount", ignoring case. A missing row or a non-integer
                        // value falls back to 8 letters.
                        if (letterCount != null)
                        {
                           if (!int.TryParse(letterCount.Value, out letterCountNumber))
                           {
                              letterCountNumber = 8;
                           }
                        }

                        // The password is stored on the order in the database before any medium is
                        // encrypted. It is also copied onto the order passed to CloseOrder; in the
                        // replay and retry paths that is the cached order that CheckCommitedOrders
                        // later reads to save and print it.
                        string password = Encryption.GetValidPassword(letterCountNumber);

                        SelectedOrder.Password = password;
                        database.SaveChanges();

                        globalOrder.Password = password;

                        // One encrypter serves all mediums, and every medium gets the same
                        // password.
                        MediumEncrypter encrypter = MediumEncrypterFactory.CreateMediumEncrypter(SelectedOrder);

                        var mediums = SelectedOrder.Mediums.ToList();
                        foreach (Medium medium in mediums)
                        {
                           int mediumIndex = mediums.IndexOf(medium) + 1;
                           Logger.DebugFormat("Encrypting medium #{0}", mediumIndex);

                           encrypter.EncryptMedium(medium, password);
                        }

                        Logger.DebugFormat("{0} medium(s) encrypted.", mediums.Count);

                        globalOrder.Operation = Operation.MediaContentEncrypted;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.MediaContentEncrypted);
                     }

                     #endregion

                     #region Create jpeg-files containing the medium-label

                     // The fourth stage renders a label for every medium into its LabelFilePath.
                     if (GetCurrentOrderOperation() < Operation.LabelCreated && GetCurrentOrderState() != OrderState.Aborting)
                     {
                        CheckLicense(SelectedOrder);

                        globalOrder.Operation = Operation.CreatingLabel;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.CreatingLabel);

                        var selectedDevice = RobotDeviceFactory.GetInstance();

                        var mediums = SelectedOrder.Mediums.ToList();
                        foreach (Medium medium in mediums)
                        {
                           int mediumIndex = mediums.IndexOf(medium) + 1;

                           #region Gets label file defined with specific order

                           // The order's cover-format label file is used when it exists. Otherwise
                           // the server's default label is used, and if that is also missing the
                           // order fails.
                           string mediaLabelFile = SelectedOrder.CoverFormat.LabelFilePath;

                           if (!File.Exists(mediaLabelFile))
                           {
                              Logger.WarnFormat("Defined label file '{0}' not found - trying default label file.", mediaLabelFile);

                              if (!File.Exists(RobotManagerServer.DefaultDiscLabelPath))
                              {
                                 throw new Exception("Defined label file and default label file not found.");
                              }

                              mediaLabelFile = RobotManagerServer.DefaultDiscLabelPath;
                           }

                           #endregion

                           Logger.DebugFormat("Creating label for medium#{0}. Labelfile: '{1}'", mediumIndex, mediaLabelFile);

                           #region Render label used defined label file and fallback to default label file - throw System.Exception and silent log event to syslog if fails

                           // The last argument passed to the renderer is true only when the
                           // application is licensed and the check did not report a lenient
                           // result.
                           bool licensedFunctionality = RobotManagerServer.License.CheckIsApplicationLicensed((int)ApplicationType.RobotManager, out bool licenseWasLenient);

                           try
                           {
                              // ResolveDynamicText and PDFWriterCallbackMethod are passed in as
                              // callbacks, so the renderer calls back into this class while
                              // producing the medium's label files.
                              ExternalLabel.RenderLabelFiles(
                                    medium,
                                    mediaLabelFile,
                                    medium.LabelFilePath,
                                    selectedDevice.LabelResolution,
                                    selectedDevice.LabelDpi,
                                    selectedDevice.LabelImageType,
                                    new Func<object, string, List<string>>(ResolveDynamicText),
                                    new Func<string, string>(PDFWriterCallbackMethod),
                                    licensedFunctionality && !licenseWasLenient);
                           }
                           catch (Exception exception)
                           {
                              // The default label is retried only if the failed file was not
                              // already the default and the default exists. The first error is
                              // logged, and a second failure is thrown wrapping the second
                              // exception.
                              if (mediaLabelFile != RobotManagerServer.DefaultDiscLabelPath)
                              {
                                 if (File.Exists(RobotManagerServer.DefaultDiscLabelPath))
                                 {
                                    Logger.Error("Render defined label failed - trying default label.", exception);

                                    try
                                    {
                                       ExternalLabel.RenderLabelFiles(
                                            medium,
                                            RobotManagerServer.DefaultDiscLabelPath,
                                            medium.LabelFilePath,
                                            selectedDevice.LabelResolution,
                                            selectedDevice.LabelDpi,
                                            selectedDevice.LabelImageType,
                                            new Func<object, string, List<string>>(ResolveDynamicText),
                                            new Func<string, string>(PDFWriterCallbackMethod),
                                            licensedFunctionality && !licenseWasLenient);
                                    }
                                    catch (Exception ex)
                                    {
                                       throw new Exception(String.Format("Failed to render label."), ex);
                                    }
                                 }
                                 else
                                 {
                                    throw new Exception(String.Format("Render defined label failed - default label file not found."), exception);
                                 }
                              }
                              else throw new Exception(String.Format("Failed to render label."), exception);
                           }

                           #endregion
                        }

                        Logger.DebugFormat("{0} label(s) created.", mediums.Count);

                        globalOrder.Operation = Operation.LabelCreated;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.LabelCreated);
                     }

                     #endregion

                     #region Set selected device as preferred and set mediums as selected for burn process

                     // This is the final step. An InProgress order becomes ReadyToBurn, while an
                     // Aborting order becomes Abortable, which CheckForAbortingOrders then cleans
                     // up. Other states, such as Paused, leave the operation unchanged.
                     if (GetCurrentOrderOperation() < Operation.ReadyToBurn && GetCurrentOrderState() == OrderState.InProgress)
                     {
                        CheckLicense(SelectedOrder);

                        globalOrder.Operation = Operation.ReadyToBurn;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.ReadyToBurn);

                        Logger.InfoFormat("{0} medium(s) ready to be submitted to burn device.", SelectedOrder.Mediums.Count());
                     }
                     else if (GetCurrentOrderOperation() < Operation.ReadyToBurn && GetCurrentOrderState() == OrderState.Aborting)
                     {
                        CheckLicense(SelectedOrder);

                        globalOrder.Operation = Operation.Abortable;
                        SaveCurrentOperationToDB(globalOrder.OrderId, Operation.Abortable);
                     }

                     #endregion
                  }
                  catch (Licensing.LicenseException exception)
                  {
                     // License failures and all other errors both mark the order Failed, in memory
                     // and in the database; only the log text differs.
                     Logger.ErrorFormat("This order is using unlicensed features - {0}", exception.Message);

                     globalOrder.State = OrderState.Failed;

                     SaveOrderStateToDB(globalOrder.OrderId, OrderState.Failed);
                  }
                  catch (Exception exception)
                  {
                     Logger.ErrorFormat("Error occured while processing order - {0}", exception.ToString());
                     globalOrder.State = OrderState.Failed;
                     SaveOrderStateToDB(globalOrder.OrderId, OrderState.Failed);
                  }
               }

               #endregion

            }

            // The worker waits 5 seconds before the finally block runs the callback, so
            // ClosingOrdersCounter stays raised for that long after processing ends.
            Thread.Sleep(5000);
         }
         catch (Exception exception)
         {
            Logger.Error("Error occured while processing order.", exception);
         }
         finally
         {
            // The callback runs after both success and failure. The one set by CloseOrder
            // decrements ClosingOrdersCounter, which the replay and retry paths increment before
            // calling CloseOrder.
            if (startinfo.CompletedCallback != null)
            {
               startinfo.CompletedCallback();
            }
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Returns as soon as the worker thread has started; all processing happens on that thread.
      /// CloseOrder does not increment ClosingOrdersCounter itself, but its callback decrements it.
      /// </summary>
      public void CloseOrder(Order order)
      {
         if (order == null)
         {
            throw new ArgumentNullException("order");
         }

         if (order.Operation < Operation.DataCollected)
         {
            throw new InvalidOperationException("Cannot close an order that has not finished collecting DICOM-Data.");
         }

         var workthread = new Thread(startInfo =>
         {
            this.CreateAndSubmitNewMedia(startInfo);
         });
         workthread.SetApartmentState(ApartmentState.STA);
         workthread.Priority = ThreadPriority.BelowNormal;
         // The thread name carries the order identifier, so the thread can be told apart in logs
         // and the debugger.
         workthread.Name = String.Format("Process Order [{0}]", order.Identifier);
         workthread.Start(new CloseOrderThreadStartInfo()
         {
            Order = order,
            CompletedCallback = () => { ClosingOrdersCounter--; }
         });
      }

      #endregion
   }
}
