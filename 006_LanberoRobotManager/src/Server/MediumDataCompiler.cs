/*
 * Distributes an order's SOP instances over a sequence of Medium objects sized by media type.
 * CompileMediumCollection makes one pass per medium, chooses the preferred or larger size from the
 * still-unassigned total, and calls the size-based CreateMedium. That method groups the SOPs by
 * series and fills one medium, which the pass then appends to order.Mediums. Both treat a SOP
 * whose Medium is null as unassigned, and that value is the state shared across passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbero.RobotManager.Server.Entities;
using log4net;
using Lanbero.Library;

namespace Lanbero.RobotManager.Server
{
    public static class MediumDataCompiler
    {
        #region Fields

        /// <summary>
        /// Der Logger der Systemlogs.
        /// </summary>
        private static ILog Logger = LogManager.GetLogger(typeof(MediumDataCompiler));

        #endregion Fields

        #region Methods

        /// <summary>
        /// Study-based variant: requires at least 1 MiB (1,048,576 bytes) of capacity. It rejects
        /// the call if any study, assigned or not, is larger than the capacity, or if no unassigned
        /// study remains. It then adds every SOP of each fitting unassigned study, oldest StudyDate
        /// first, marks those studies assigned, and reports through isLastMedium whether none are
        /// left.
        /// </summary>
        private static Medium CreateMedium(long nettoCapacityInBytes, List<StudyInfo> studies, out bool isLastMedium) {
            if (nettoCapacityInBytes < 1024 * 1024)
                throw new ArgumentOutOfRangeException("capacity", string.Format("Capacity {0} is not valid.", nettoCapacityInBytes));

            if (studies == null)
                throw new ArgumentOutOfRangeException("studies");

            var oversizedStudies = from si in studies
                                   where si.TotalSize > nettoCapacityInBytes
                                   select si;

            if (oversizedStudies.Count() > 0)
                throw new InvalidOperationException("One or more Studies are exceeding medium capacity.");

            // Also throws for an empty list, since Any then finds no unassigned study.
            if (studies.Any(si => si.IsAssignedToMedium == false) == false)
                throw new InvalidOperationException("No unassigned Studies left in 'studies' collection.");

            long remainingSizeInBytes = nettoCapacityInBytes;

            Medium medium = null;

            // The orderby buffers and sorts on the first loop step, so the where clauses see the
            // assignment state before any study in this call is marked.
            var studiesToBeUsed = from si in studies
                                  where si.IsAssignedToMedium == false
                                  where si.TotalSize <= remainingSizeInBytes
                                  orderby si.StudyDate ascending
                                  select si;

            foreach (var si in studiesToBeUsed)
            {
                // Created lazily; the checks above guarantee an unassigned study no larger than
                // the capacity, so at least one passes the filter and a medium is returned.
                if (medium == null) {
                    medium = new Medium();
                    medium.MediumImagePath = string.Empty;
                    medium.LabelFilePath = string.Empty;
                }

                foreach (var sop in si.SopInstances)
                    medium.SopInstances.Add(sop);

                si.IsAssignedToMedium = true;
            }

            isLastMedium = studies.Any(si => si.IsAssignedToMedium == false) == false;

            return medium;
        }

        /// <summary>
        /// Size-based variant used by CompileMediumCollection: builds one medium from the
        /// unassigned SOPs, walking series by their latest SeriesDate. A series bigger than the
        /// whole medium is split SOP by SOP in ReceivedOn order. A series that fits the remaining
        /// space is added whole, as is any series once the rest fits; other series are skipped and
        /// left for a later medium.
        /// </summary>
        private static Medium CreateMedium(int mediumSizeInMB, IEnumerable<SopInstance> sopInstances) {

            // Usable capacity is 95% of nominal, e.g. 700 MB gives 700 * 1,048,576 * 0.95 =
            // 697,303,040 bytes; the long factors keep the product from overflowing int.
            long mediumSizeInBytes = (long)(mediumSizeInMB * 1024L * 1024L * 0.95); // 5% Sicherheits-Spielraum
            Logger.InfoFormat("Building Medium Content. Useable size of Medium is {0}Mb - 5% = {1}", mediumSizeInMB, BytesFormater.FormatBytes(mediumSizeInBytes));

            // Runs after the log line above, so an invalid size is logged before the exception.
            if (mediumSizeInMB < 1)
                throw new ArgumentOutOfRangeException("capacity", string.Format("MediumSize {0}Mb is not valid.", mediumSizeInMB));

            if (sopInstances == null)
                throw new ArgumentNullException("sopInstances");

            long remainingSizeInBytes = mediumSizeInBytes;

            Medium medium = null;

            // schließen alle von den bereits bearbeiteten Medium-Instanzen besetzten serien aus um Doppelungen zu vermeiden

            var seriesContainers =
                from sop in sopInstances
                group sop by sop.SeriesInstanceUid into container
                where container.Any(sop => sop.Medium == null)
                orderby container.Max(sop => sop.SeriesDate)
                select container;

            // Total of all unassigned SOPs; a SOP with a null SizeOnDisk makes Value throw
            // InvalidOperationException here and in the per-series sums below.
            var remainingUnassignedImagesSizeInByte = (from imageInList in sopInstances
                                                       where imageInList.Medium == null
                                                       select imageInList.SizeOnDisk.Value).Sum();

            // Strictly less than: if everything left fits, this is the final medium and the fit
            // check for whole series is bypassed; since the total is below the usable size, all
            // remaining series still fit.
            var lastMedium = remainingUnassignedImagesSizeInByte < remainingSizeInBytes; // falls nur noch so wenige Sopinstanzen übrig sind, dass der rest ins letzte Medium paßt

            // Only series with at least one unassigned SOP take part, ordered by their latest
            // SeriesDate; ordering buffers all groups on the first step, so the set is fixed by
            // the state at loop start.
            foreach (var seriesContainer in seriesContainers)
            {
                long unassignedSeriesSizeInBytes = (from imageInList in seriesContainer
                                                    where imageInList.Medium == null
                                                    select imageInList.SizeOnDisk.Value).Sum();

                // Used only for log and exception text: the first non-empty SeriesDescription
                // wins, otherwise the first SOP's SeriesInstanceUid.
                var serieDescription = (from imageInList in seriesContainer where imageInList.SeriesDescription != null && imageInList.SeriesDescription != string.Empty select imageInList.SeriesDescription).FirstOrDefault();

                if (string.IsNullOrEmpty(serieDescription)) // falls im Sopinstanz keine Bezeichnung angegeben ist, wird die SeriesUID verwendet
                    serieDescription = seriesContainer.ElementAt(0).SeriesInstanceUid; 

                // Created on the first series; CompileMediumCollection calls this only while some
                // SOP is unassigned, so at least one series qualifies and the returned medium is
                // not null.
                if (medium == null)
                {
                    medium = new Medium();
                    medium.MediumImagePath = string.Empty;
                    medium.LabelFilePath = string.Empty;
                }

                // Compared with the full usable size, not the space left: a 900,000,000-byte
                // series against 697,303,040 usable bytes is split even if the medium is still
                // empty.
                var serieTotalExceedsMedium = unassignedSeriesSizeInBytes > mediumSizeInBytes;
                var serieLargerThanAvailableSpace = unassignedSeriesSizeInBytes > remainingSizeInBytes;

                // Serie ist größer als ein leeres Medium, muß also binär aufgeteilt werden
                if (serieTotalExceedsMedium) // -> fill up sop by sop until we are at our limit
                {
                    Logger.InfoFormat("Serie: '{0}' ({1}) is larger than Mediumsize ({2}). Serie will be splitted into multiple parts.", serieDescription, BytesFormater.FormatBytes(unassignedSeriesSizeInBytes), BytesFormater.FormatBytes(mediumSizeInBytes));

                    var orderedSopList = from seriesInList in seriesContainer
                                         where seriesInList.Medium == null
                                         orderby seriesInList.ReceivedOn ascending
                                         select seriesInList;

                    foreach (var sop in orderedSopList)
                    {
                        // Strict less-than against the space left. The first SOP that does not fit
                        // ends this series, and it throws only if the medium is still empty. A
                        // null SizeOnDisk compares false and takes the same path.
                        if (sop.SizeOnDisk < remainingSizeInBytes)
                        {
                            medium.SopInstances.Add(sop);
                            remainingSizeInBytes -= sop.SizeOnDisk.Value;
                        }
                        else if (medium.SopInstances.Count == 0)
                            throw new InvalidOperationException(string.Format("SopInstance of Serie '{0}' is exceeding medium capacity.", serieDescription));
                        else
                            break; // - no more space left on current medium -> create next
                    }
                }
                else if (serieLargerThanAvailableSpace == false || lastMedium)
                {
                    // Reached when the series fits the space left or this is the last medium; the
                    // whole unassigned part is added in ReceivedOn order. A series matching
                    // neither branch is skipped, so a later, smaller series can still use the gap.
                    var orderedSopList = from seriesInList in seriesContainer
                                         where seriesInList.Medium == null
                                         orderby seriesInList.ReceivedOn ascending
                                         select seriesInList;

                    foreach (var sopInstance in orderedSopList)
                    {
                        medium.SopInstances.Add(sopInstance);
                        remainingSizeInBytes -= sopInstance.SizeOnDisk.Value;
                    }
                }
            }

            return medium;
        }

        /// <summary>
        /// Groups SOPs by StudyInstanceUid, taking the date from the group's first SOP and counting
        /// null sizes as 0; OrderBy on the nullable date puts undated studies first.
        /// </summary>
        private static List<StudyInfo> CreateStudyInfos(Order order) {
            var studies = from studyInstance in order.SopInstances
                          group studyInstance by studyInstance.StudyInstanceUid into g
                          select new StudyInfo {
                              StudyInstanceUid = g.Key,
                              StudyDate = g.Any() ? g.FirstOrDefault().StudyDate : null,
                              Count = g.Count(),
                              TotalSize = g.Sum(sop => sop.SizeOnDisk == null ? 0 : sop.SizeOnDisk.Value),
                              SopInstances = g,
                              IsAssignedToMedium = false
                          };

            var orderedStudies = studies.OrderBy(study => study.StudyDate);

            return orderedStudies.ToList<StudyInfo>();
        }

        /// <summary>
        /// Same grouping per SeriesInstanceUid; SeriesDate is taken from the first SOP's StudyDate.
        /// </summary>
        private static List<SeriesInfo> CreateSeriesInfos(Order order) {
            var studies = from seriesInstance in order.SopInstances
                          group seriesInstance by seriesInstance.SeriesInstanceUid into g
                          select new SeriesInfo {
                              SeriesInstanceUid = g.Key,
                              SeriesDate = g.Any() ? g.FirstOrDefault().StudyDate : null,
                              Count = g.Count(),
                              TotalSize = g.Sum(sop => sop.SizeOnDisk == null ? 0 : sop.SizeOnDisk.Value),
                              SopInstances = g,
                              IsAssignedToMedium = false
                          };

            var orderedStudies = studies.OrderBy(serie => serie.SeriesDate);

            return orderedStudies.ToList<SeriesInfo>();
        }
        /// <summary>
        /// Create Medium Collection
        /// </summary>
        /// <param name="order">The order whose sopInstances are distributed over the mediums.</param>
        /// <param name="preferredSize">The preferred medium size.</param>
        /// <param name="optionalLargerSize">A larger medium size that may be used if the order allows it.</param>
        public static void CompileMediumCollection(Order order, MediaSizeType preferredSize, MediaSizeType optionalLargerSize) {

            if (order == null)
                throw new ArgumentNullException("order");

            // Only preferredSize is required; a null optionalLargerSize just disables the
            // larger-medium branch below.
            if (preferredSize == null)
                throw new ArgumentNullException("preferredSize");

            // all SOP instances are assigned a chunk of a patients data
            // our job here is to distribute them over multiple medium
            // - creation of multiple medium instances ordering sop instances by date

            // compile group infos - create a group for each unassigned series
            var seriesList = CreateSeriesInfos(order);

            // The series list serves only as an emptiness check: an order without SOP instances
            // produces no mediums.
            if (seriesList.Count > 0) {
                // Each pass adds one medium and ends once no SOP has a null Medium; nothing here
                // assigns Medium directly, so progress depends on added SOPs no longer reading
                // null.
                while (order.SopInstances.Any(sop => sop.Medium == null)) {

                    var sizeInByte = (from sopInstance in order.SopInstances where sopInstance.Medium == null select sopInstance.SizeOnDisk.Value).Sum();

                    // Same 95% rule as CreateMedium, recomputed each pass: with a 700 MB preferred
                    // size, 697,303,041 or more unassigned bytes select the larger medium.
                    bool bigMedia = sizeInByte > (long)(preferredSize.SizeInMb * 1024L * 1024L * 0.95); // 5% Sicherheitsspielraum

                    // Because the choice is redone per pass, an order can start on larger media
                    // and finish on the preferred size once the remainder fits.
                    if (bigMedia && order.UseLargerMedium && optionalLargerSize != null) // Datenmenge übersteigt Kapazität des kleinen Mediums, Termin ist kurz -> wenn möglich nächstgrößeres Medium verwenden
                    {
                        Logger.InfoFormat("Data is larger than preferred Mediasize - next available larger Mediasize will be used.");

                        var bigMedium = CreateMedium(optionalLargerSize.SizeInMb, order.SopInstances);
                        bigMedium.Order = order;
                        bigMedium.MediaSizeType = optionalLargerSize;
                        order.Mediums.Add(bigMedium);

                        // Numbers come from the count after Add, so the first medium logs as #1.
                        Logger.InfoFormat("Medium #{0}: {1} #Sop's with a total size of  {2} packed into '{3}'.",
                            order.Mediums.Count,
                            bigMedium.SopInstances.Count,
                            BytesFormater.FormatBytes(bigMedium.SopInstances.Sum(sop => sop.SizeOnDisk.Value
                            )),
                            optionalLargerSize.Description);
                    }
                    else // ansonsten Standardmedium verwenden
                    {
                        var medium = CreateMedium(preferredSize.SizeInMb, order.SopInstances);
                        medium.Order = order;
                        medium.MediaSizeType = preferredSize;
                        order.Mediums.Add(medium);

                        Logger.InfoFormat("Medium #{0}: {1} #Sop's with a total size of  {2} packed into '{3}'.",
                            order.Mediums.Count,
                            medium.SopInstances.Count,
                            BytesFormater.FormatBytes(medium.SopInstances.Sum(sop => sop.SizeOnDisk.Value)),
                            preferredSize.Description);
                    }
                }
            }
        }
        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Per-study summary for the study-based CreateMedium; SopInstances holds the grouping
        /// itself, and IsAssignedToMedium is the flag that method sets.
        /// </summary>
        private class StudyInfo {

            public string StudyInstanceUid { get; set; }

            public DateTime? StudyDate { get; set; }

            public int Count { get; set; }

            public long TotalSize { get; set; }

            public bool IsAssignedToMedium { get; set; }

            public IEnumerable<SopInstance> SopInstances { get; set; }
        }

        /// <summary>
        /// Per-series counterpart of StudyInfo; CompileMediumCollection reads only how many there
        /// are.
        /// </summary>
        private class SeriesInfo {

            public string SeriesInstanceUid { get; set; }

            public DateTime? SeriesDate { get; set; }

            public int Count { get; set; }

            public long TotalSize { get; set; }

            public bool IsAssignedToMedium { get; set; }

            public IEnumerable<SopInstance> SopInstances { get; set; }
        }

        #endregion Nested Types
    }
}
