/*
 * Keeps the database table of password printers in step with the print queues installed on the
 * machine, and makes sure exactly one of them is selected when any exist. Refresh reads local and
 * connected queues from a PrintServer, adds rows for new queue names and deletes rows whose name
 * matches no queue. It then settles the selection and saves everything with one SaveChanges. All
 * of this runs while holding the context's SyncRoot lock, so refreshes on the same context run one
 * after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using Lanbero.RobotManager.Server.Entities;
using log4net;

namespace Lanbero.RobotManager.Server
{
    public class LocalPrinters
    {
        private static ILog Logger = LogManager.GetLogger(typeof (LocalPrinters));

        /// <summary>
        /// Returns true when it finishes; exceptions from the print server or the database
        /// propagate to the caller.
        /// </summary>
        public static bool Refresh(RobotManagerEntities database)
        {
            Logger.DebugFormat("Refreshing printer list for password-printouts...");

            using (var printServer = new PrintServer())
            lock (database.SyncRoot)
            {
                // 1. Check if printer was added(for password - printouts) to system which is not in database.
                Logger.DebugFormat("Looking for new printers found in system.");
                // Printers are matched by name only; a queue whose name already has a row is left
                // alone.
                var passwordPrintersInDatabase = database.PasswordPrinter.ToList();
                var addedPrinters = new List<PasswordPrinter>();

                var printQueues = printServer.GetPrintQueues(new[]
                    {
                        EnumeratedPrintQueueTypes.Local,
                        EnumeratedPrintQueueTypes.Connections,
                    });
                foreach (var queue in printQueues)
                {
                    if (passwordPrintersInDatabase.Any(p => p.Name == queue.Name) == false)
                    {
                        // New rows start unselected; step 3 may select one of them.
                        var newPrinter = new PasswordPrinter
                        {
                            Name = queue.Name,
                            IsSelected = false,
                            CreatedDate = DateTime.Now,
                            LastModifiedDate = DateTime.Now
                        };
                        database.AddToPasswordPrinter(newPrinter);
                        addedPrinters.Add(newPrinter);
                        Logger.DebugFormat("Printer '{0}' added to the local printer list.", queue.Name);
                    }
                }
            
                // 2. Check if printer is no longer installed on system and should therefore be deleted.
                Logger.Debug("Looking for printers which are not present any more and therefore should be deleted.");
                // Deferred query for database printers whose name matches no current queue. It is
                // evaluated in the loop below and again in Except, so printQueues must not be
                // disposed until after that line.
                var printersStillInSystemButIgnored = from p in passwordPrintersInDatabase
                                                      where printQueues.Any(pq => pq.Name == p.Name) == false
                                                      select p;
                foreach (var printer in printersStillInSystemButIgnored)
                {
                    database.DeleteObject(printer);
                    Logger.DebugFormat("Printer '{0}' removed from local printer list.", printer.Name);
                }

                // 3. Is a printer selected? If not choose one. Also check that only one printer shows as selected.
                Logger.Debug("Checking the selection status of local printer list.");
                // Rebuilds the working list as the remaining rows plus the newly added ones, so
                // the selection only considers printers that will exist after saving.
                passwordPrintersInDatabase = passwordPrintersInDatabase.Except(printersStillInSystemButIgnored).Concat(addedPrinters).ToList();
                printQueues.Dispose();
                var selectedPrinters = (from p in passwordPrintersInDatabase
                                        where p.IsSelected
                                        select p).ToList();
                // Example: with three printers of which two are selected, both are cleared and the
                // first selected one is reselected. With none selected, the first in the list is
                // chosen, and existing rows come before new ones. An empty list is left alone.
                if (selectedPrinters.Count() != 1 && passwordPrintersInDatabase.Count() > 0)
                {
                    if (selectedPrinters.Count() == 0)
                    {
                        passwordPrintersInDatabase.First().IsSelected = true;
                        Logger.DebugFormat("No printer selected. First printer of all was selected. It's name is = '{0}'", passwordPrintersInDatabase.First().Name);
                    }
                    else if (selectedPrinters.Count() > 1)
                    {
                        Logger.Debug("More than one printer selected. Selection will be changed.");

                        foreach (var selectedItem in selectedPrinters)
                        {
                            selectedItem.IsSelected = false;
                        }
                        selectedPrinters.First().IsSelected = true;
                        Logger.DebugFormat("First printer of all selected ones was selected. It's name is = '{0}'", selectedPrinters.First().Name);
                    }
                }

                // Apply changes of printer properties - e.g. IsSelected.
                database.SaveChanges();
            }
            
            Logger.DebugFormat("Printer list for password-printouts was refreshed.");
            return true;
        }
    }
}
