/*
 * Prints an order's password label on the password printer selected in the database. Print loads
 * the order with its SOP instances, mediums and label template, then hands the template path and
 * the first medium to PrintCanvas. Reprint also reads the stored password record. When the order's
 * label file is gone, it falls back to the super client's current template. When no order with a
 * medium and a label is found, it builds an unsaved temporary order from the password record.
 * PrintCanvas gets a queue from GetPrintQueue, lets the label editor build a canvas whose
 * placeholders are filled by ResolveDynamicText, lays it out to the page size and writes it as
 * XPS.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server.Code
{
    public static class PasswordPrintout
    {
        private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PasswordPrintout));
        /// <summary>
        /// Prints the label stored with the order. An unknown order or a missing label is logged,
        /// and nothing is printed.
        /// </summary>
        public static void Print(int orderId)
        {
            using (RobotManagerEntities robotManagerEntities = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                // The SOP instances, mediums and label are loaded in the same query, and the
                // context stays open until PrintCanvas returns.
                Entities.Order order = robotManagerEntities.Orders.Include("SopInstances").Include("Mediums").Include("PasswordPrintoutLabel").Where(o => o.OrderId == orderId).FirstOrDefault();
                if (order == null || order.PasswordPrintoutLabel == null)
                {
                    Logger.ErrorFormat("Could not find order or its PPL in db (order-id={0}).", orderId.ToString());
                    return;
                }
                // With an empty medium list, FirstOrDefault passes null on as the medium.
                List<Medium> mediums = order.Mediums.ToList();
                //using first medium in the list for reference, because its all the same anyways.
                PrintCanvas(order.PasswordPrintoutLabel.LabelFilePath, mediums.FirstOrDefault());
            }
        }

        /// <summary>
        /// Reprints a label for an order, choosing a template and supplying patient data even when
        /// parts of the stored order are gone.
        /// </summary>
        public static void Reprint(int orderId)
        {
            Logger.InfoFormat("Starting to reprint Password-Table-Entry with order-id: {0}", orderId.ToString());
            using (RobotManagerEntities robotManagerEntities = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                // The password record supplies patient name, password, birth date and patient ID
                // whenever the order or its SOP instances are missing. In those paths it is read
                // without a null check.
                Entities.Password pw = robotManagerEntities.Password.Where(p => p.OrderID == orderId).FirstOrDefault();
                Entities.Order order = robotManagerEntities.Orders.Include("SopInstances").Include("Mediums").Include("PasswordPrintoutLabel").Where(o => o.OrderId == orderId).FirstOrDefault();
                // This branch needs an order with at least one medium and a label entity. Anything
                // less goes to the temporary-order branch below.
                if (order != null && order.Mediums.FirstOrDefault() != null && order.PasswordPrintoutLabel != null)
                {
                    Logger.DebugFormat("Found order in DB with order-id: {0}", orderId.ToString());
                    string printoutlabelfilepath = "";
                    // The stored template path is used only if the file still exists on disk.
                    // Otherwise the super client's template is tried, and its file must exist too.
                    if (System.IO.File.Exists(order.PasswordPrintoutLabel.LabelFilePath))
                    {
                        //Check if ppl-file still exists
                        printoutlabelfilepath = order.PasswordPrintoutLabel.LabelFilePath;
                        Logger.DebugFormat("PPL of order (order-id={0}) still exists at position '{1}'.", orderId.ToString(), printoutlabelfilepath);
                    }
                    else
                    {
                        //Default-Client access, get current PPL
                        Entities.Client defaultclient = robotManagerEntities.Clients.Include("MediumPasswordPrintoutLabel").Where(c => c.IsSuperClient == true).FirstOrDefault();

                        //get back path of printoutlabel (the .label-file), check if exists
                        if (defaultclient != null && defaultclient.MediumPasswordPrintoutLabel != null && System.IO.File.Exists(defaultclient.MediumPasswordPrintoutLabel.LabelFilePath))
                        {
                            printoutlabelfilepath = defaultclient.MediumPasswordPrintoutLabel.LabelFilePath;
                        }
                        // If neither file exists, the path is still empty here. The check further
                        // down stops the print.
                        Logger.DebugFormat("PPL of order (order-id={0}) did not exist, trying to take default-client's current PPL '{1}'.", orderId.ToString(), printoutlabelfilepath);
                    }
                    
                    // With no SOP instance, an in-memory one carrying birth date and patient ID is
                    // added, so the dateofbirth and patientsid placeholders can resolve. No
                    // SaveChanges is called in this class.
                    Entities.SopInstance sop = order.SopInstances.FirstOrDefault();
                    if (sop == null)
                    {
                        Entities.SopInstance fakeSopinstance = new SopInstance();
                        fakeSopinstance.PatientsBirthdate = pw.DateOfBirth;
                        fakeSopinstance.PatientId = pw.PatientID;
                        order.SopInstances.Add(fakeSopinstance);
                        Logger.DebugFormat("Did not find a single SOP-instance in order (order-id={0}), created a dummy SOP with necessary data.", orderId.ToString(), printoutlabelfilepath);
                    }

                    // Checked after the dummy SOP is added, so an order with no usable template
                    // logs an error and prints nothing.
                    if (string.IsNullOrEmpty(printoutlabelfilepath))
                    {
                        Logger.ErrorFormat("No PPL file found to print order (order-id={0}).", orderId.ToString());
                        return;
                    }
                    PrintCanvas(printoutlabelfilepath, order.Mediums.ToList().FirstOrDefault());
                }
                else
                {
                    //no entry in db, lets create that temp
                    Logger.DebugFormat("Did not find an order (order-id={0}) in db. Creating temporary dummy order with necessary data.", orderId.ToString());
        
                    // The medium, SOP instance and order created here are linked only in memory.
                    // The medium's Order reference is what ResolveDynamicText reads for patient
                    // name, password and SOP data.
                    Entities.Medium medi = new Medium();

                    Entities.SopInstance sop = new SopInstance();
                    sop.PatientsBirthdate = pw.DateOfBirth;
                    sop.PatientId = pw.PatientID;

                    order = new Order();
                    order.PatientName = pw.PatientName;
                    order.Password = pw.ThePassword;
                    order.SopInstances.Add(sop);

                    medi.Order = order;

                    // The first client with IsSuperClient set provides the template. Here the path
                    // is passed on without a file-existence check.
                    Entities.Client fakeClient = robotManagerEntities.Clients.Include("MediumPasswordPrintoutLabel").Where(c => c.IsSuperClient == true).FirstOrDefault();
                    Logger.DebugFormat("Taking the default-client's current PPL as label template. '{0}'", fakeClient.MediumPasswordPrintoutLabel.LabelFilePath);

                    PrintCanvas(fakeClient.MediumPasswordPrintoutLabel.LabelFilePath, medi);
                }
            }
        }

        /// <summary>
        /// Loads the template into a canvas, sizes it to the default ticket's page and prints it.
        /// Any failure is logged and not rethrown.
        /// </summary>
        private static void PrintCanvas(string labelFile, Entities.Medium thisMedium)
        {
            Logger.Debug("Looking up print queue.");
            PrintQueue printQueue = GetPrintQueue();
            // With no queue found, GetPrintQueue has already logged the reason. Only a short error
            // is added here.
            if (printQueue != null)
            {
                Canvas canvas = new Canvas();
                Logger.Debug("Loading PPL with Label-Editor.");
                // The label editor replaces the canvas through the out parameter and calls
                // ResolveDynamicText with the medium for each dynamic field.
                Lanbero.LabelEditor.Code.ExternalLabel.LoadLabelFile(thisMedium, out canvas, labelFile, ResolveDynamicText, true);
                try
                {
                    PrintTicket printTicket = printQueue.DefaultPrintTicket;
                    // Measure and Arrange give the canvas a finished layout before the XPS writer
                    // serializes it. The page size is taken from the queue's default ticket.
                    canvas.Measure(new Size(printTicket.PageMediaSize.Width.Value, printTicket.PageMediaSize.Height.Value));
                    canvas.Arrange(new Rect(new Point(0, 0), canvas.DesiredSize));
                    Logger.DebugFormat("Trying to print on printer {0}", printQueue.Description);
                    XpsDocumentWriter xpsdw = PrintQueue.CreateXpsDocumentWriter(printQueue);
                    xpsdw.Write(canvas);
                    Logger.InfoFormat("Printed PPL on print queue {0}", printQueue.Description);
                    // Cleanup runs only after a successful write. If Write throws, control goes
                    // straight to the catch.
                    if (canvas is LabelEditor.View.DesignerCanvasView)
                    {
                        (canvas as LabelEditor.View.DesignerCanvasView).Cleanup();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("Failed to print password label - {0}", ex.Message), ex);
                }
            }
            else
            {
                Logger.Error("Could not find a selected printer to print on.");
            }
        }

        /// <summary>
        /// Returns the queue for the printer marked as selected, or null. Null covers: no selected
        /// printer, the printer not listed by WMI, the printer reported offline, no matching local
        /// or connected queue, or any exception.
        /// </summary>
        private static PrintQueue GetPrintQueue()
        {
            using (RobotManagerEntities robotManagerEntities = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                // The outer try covers the database read. The inner one covers the WMI and
                // print-server lookups.
                try
                {
                    //Get name of selected password printer from db, query this printer on machine
                    Entities.PasswordPrinter passwordPrinter = robotManagerEntities.PasswordPrinter.Where(p => p.IsSelected == true).FirstOrDefault();
                    // Only the first printer with IsSelected set is used.
                    if (passwordPrinter != null)
                    {
                        string localPrinterName = passwordPrinter.Name;
        #region Check uf Printer is online or offline
                        try
                        {
                            // Win32_Printer entries are matched to the selected name ignoring
                            // case. For example, "Label01" matches "LABEL01".
                            var scope = new System.Management.ManagementScope(@"\root\cimv2");
                            scope.Connect();

                            var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Printer");

                            string pname = "";

                            foreach (System.Management.ManagementObject printer in searcher.Get())
                            {
                                pname = printer["Name"].ToString().ToLower();
                                if (pname.Equals(localPrinterName.ToLower()))
                                {
                                    // A WorkOffline value of "true" logs an error and the loop
                                    // goes on. With no other match, the method ends at the final
                                    // return null.
                                    Console.WriteLine("Printer = " + printer["Name"]);
                                    //Check if printer is online or not
                                    if (printer["WorkOffline"].ToString().ToLower().Equals("true"))
                                        Logger.Error("The selected printer for password-printouts is offline. Could not print password-information");
                                    else
                                    {
                                        PrintServer localPrintServer = new PrintServer();
                                        // Both local queues and connected network queues are
                                        // searched. The name is compared case-insensitively again,
                                        // and FirstOrDefault can give null.
                                        PrintQueueCollection printQueuesOnLocalServer = localPrintServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
                                        PrintQueue printer1 = printQueuesOnLocalServer.Where((p) => p.Name.ToLower().Equals(localPrinterName.ToLower())).FirstOrDefault();
                                        return printer1;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(string.Format("Exception occured while trying to print password-printout. Message was: {0}", ex));
                        }
        #endregion
                    }
                    else
                        Logger.Error(string.Format("There was no printer selected to print on. Please verify encrpytion settings in configuration."));
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("Exception occured while trying catch values from db for a password-printout. Message was: {0}", ex));
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a template placeholder name, ignoring case, to the texts to print, and reads from
        /// the medium, its order, the order's client and the first SOP instance. Each case adds at
        /// most one string. A recognised name with no value, such as studydate, gives an empty
        /// list, while an unknown name gives one empty string. Any exception is logged and the list
        /// as built so far is returned, which is empty because exceptions occur before the Add.
        /// </summary>
        public static List<string> ResolveDynamicText(object mediumObject, string propertyName)
        {
            var med = mediumObject as Medium;
            var resolvedProperties = new List<string>();
            try
            {
                switch (propertyName.ToLower())
                {
                    case "patientsname":
                        resolvedProperties.Add(med.Order.PatientName);
                        break;
                    // ElementAt(0) throws on an empty collection rather than returning null, so an
                    // order without SOP instances ends in the catch and yields an empty list.
                    case "dateofbirth":
                        if (med.Order.SopInstances.ElementAt(0) != null)
                            resolvedProperties.Add(med.Order.SopInstances.ElementAt(0).PatientsBirthdate.ToRobotManagerShortDate());
                        break;
                    case "patientsid":
                        if (med.Order.SopInstances.ElementAt(0) != null)
                           resolvedProperties.Add(med.Order.SopInstances.ElementAt(0).PatientId);
                        break;
                    case "physician":
                        if (med.Order.Client.PhysiciansName != null)
                            resolvedProperties.Add(med.Order.Client.PhysiciansName);
                        break;
                    case "institute":
                        if (med.Order.Client.Institute != null)
                            resolvedProperties.Add(med.Order.Client.Institute);
                        break;
                    case "street":
                        if (med.Order.Client.Address != null)
                            resolvedProperties.Add(med.Order.Client.Address);
                        break;
                    case "postalcode":
                        if (med.Order.Client.PostalCode != null)
                            resolvedProperties.Add(med.Order.Client.PostalCode);
                        break;
                    case "city":
                        if (med.Order.Client.City != null)
                            resolvedProperties.Add(med.Order.Client.City);
                        break;
                    case "telephone":
                        if (med.Order.Client.Phone != null)
                            resolvedProperties.Add(med.Order.Client.Phone);
                        break;
                    case "email":
                        if (med.Order.Client.EMail != null)
                            resolvedProperties.Add(med.Order.Client.EMail);
                        break;
                    case "fax":
                        if (med.Order.Client.Fax != null)
                            resolvedProperties.Add(med.Order.Client.Fax);
                        break;
                    case "teleradiology":
                        if (med.Order.Client.TeleRadiology != null)
                            resolvedProperties.Add(med.Order.Client.TeleRadiology);
                        break;
                    case "website":
                        if (med.Order.Client.UrlWebsite != null)
                            resolvedProperties.Add(med.Order.Client.UrlWebsite);
                        break;
                    // The current day at print time, not a stored date.
                    case "productiondate":
                        resolvedProperties.Add(DateTime.Today.ToRobotManagerShortDate());
                        break;
                    case "mediumtype":
                        if(med.Order.MediumType.ToString() != null)
                            resolvedProperties.Add(med.Order.MediumType.ToString());
                        break;
                    case "aetitle":
                        if (med.Order.AETile != null)
                            resolvedProperties.Add(med.Order.AETile);
                        break;
                    case "modality":
                        if (med.Order.SopInstances.ElementAt(0).Modality != null)
                            resolvedProperties.Add(med.Order.SopInstances.ElementAt(0).Modality);
                        break;
                    case "studydescription":
                        break;
                    case "mediumname":
                        if (med.VolumeId != null)
                            resolvedProperties.Add(med.VolumeId);
                        break;
                    // The 1-based position of this medium in the order, found by reference. For
                    // three mediums with this one second, i ends at 2 and the text is "2/3". A
                    // medium missing from the collection gives count+1, for example "4/3".
                    case "mediuminordernr":
                        int i = 1;
                        foreach (Medium mediumSet in med.Order.Mediums)
                        {
                            if (mediumSet == med)
                                break;
                            i++;
                        }
                        resolvedProperties.Add(string.Format("{0}/{1}", i, med.Order.Mediums.Count()));
                        break;
                    case "studydate":
                        break;
                    case "dateofstudywithdescritpion":
                        break;
                    // Added without a null check, so a null VolumeId becomes a null entry in the
                    // list.
                    case "productionnr":
                        resolvedProperties.Add(med.VolumeId);
                        break;
                    case "disctype":
                        break;
                    case "dateofseries":
                        break;
                    case "password":
                        if (med.Order.Password != null)
                            resolvedProperties.Add(med.Order.Password);
                        break;
                    default:
                        resolvedProperties.Add(String.Empty);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to create dynamic label text.", ex);
            }
            return resolvedProperties;
        }
    }
}
