/*
 * Sends DICOM C-FIND queries to several stations at once and merges the answers into patient,
 * study, series and image view models. The public QueryStudyRoot takes the stations marked
 * IsQueryTarget and queues one thread-pool work item per station. Each work item runs a
 * single-station query, then merges its studies into one shared list under a lock, and a study
 * found again adds that station to its Sources. Each study gets a delegate that runs the series
 * query across its sources, and each series gets one for the image query, so lower levels are
 * fetched only when their children are loaded. Responses that lack a character set are re-read
 * with FallBackCharset, and Stations, LocalAE and FallBackCharset must be set before any query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using log4net;

using System.Threading;

using ClearCanvas.Dicom;
using ClearCanvas.Dicom.Network.Scu;

using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;

namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    /// <summary>
    /// Every query method blocks its caller until all stations it contacts have answered or failed.
    /// The results are plain lists that the caller owns.
    /// </summary>
    public class MultiSourceFindScu
    {
        #region Private Helpers

        /// <summary>
        /// Trims the input and, when addWildcards is set, appends one '*' for prefix matching, so
        /// "12" becomes "12*" and "12*" stays as it is. Blank input gives "" with wildcards and "*"
        /// without. Every call in this class passes false and filters out blank values first, so
        /// the result is just the trimmed text. A null input would throw on Trim.
        /// </summary>
        private static string ToStartsWithQuery(string queryString, bool addWildcards)
        {
            queryString = queryString.Trim();

            if (string.IsNullOrEmpty(queryString))
                return (addWildcards) ? string.Empty : "*";

            if (addWildcards && (!queryString.EndsWith("*")))
                queryString += '*';

            return queryString;
        }

        /// <summary>
        /// Wraps the trimmed value in wildcards for substring matching: "smith" gives "*smith*",
        /// "smith*" gives "*smith*" and blank input gives "*". Leading or trailing stars the user
        /// typed are not doubled.
        /// </summary>
        private static string ToContainsQuery(string queryString)
        {
            queryString = queryString.Trim();

            if (string.IsNullOrEmpty(queryString))
                return "*";

            if (!queryString.EndsWith("*"))
                queryString += '*';

            if (!queryString.StartsWith("*"))
                queryString = '*' + queryString;

            return queryString;
        }

        /// <summary>
        /// Returns true for null, empty, whitespace-only, or star-only input such as " ** ". Every
        /// '*' is removed before testing, so "a*" counts as a real value. Callers use this to skip
        /// filters that would match everything.
        /// </summary>
        private bool IsQueryParameterEmptyOrWildcard(string parameter)
        {
            if (string.IsNullOrEmpty(parameter))
                return true;

            parameter = parameter.Trim();
            parameter = parameter.Replace("*", "");

            return string.IsNullOrEmpty(parameter);
        }

        /// <summary>
        /// Selects the configured stations flagged IsQueryTarget. Stations must not be null,
        /// because LINQ's Where throws on a null source.
        /// </summary>
        private List<StationViewModel> GetStationsToQuery()
        {
            return Stations
                .Where(s => s.IsQueryTarget)
                .ToList();
        }

        #endregion 

        #region Cfind related

        /// <summary>
        /// Builds the study-level identifier. Attributes set to "" are return keys that the remote
        /// station fills in, and PatientsName starts as "*" so every patient matches. The filters
        /// below then overwrite only the keys for which the user gave a real value.
        /// </summary>
        DicomAttributeCollection CreateStudyRootQuery(QueryParameters queryOptions)
        {
            DicomAttributeCollection queryCollection = new DicomAttributeCollection();
            queryCollection[DicomTags.QueryRetrieveLevel].SetStringValue("STUDY");

            //Patient Level
            queryCollection[DicomTags.PatientsName].SetStringValue("*");
            queryCollection[DicomTags.PatientId].SetStringValue("");
            queryCollection[DicomTags.PatientsBirthDate].SetStringValue("");
            queryCollection[DicomTags.PatientsSex].SetStringValue("");

            //Study Level 
            queryCollection[DicomTags.StudyInstanceUid].SetStringValue("");
            queryCollection[DicomTags.StudyDescription].SetStringValue("");
            queryCollection[DicomTags.StudyDate].SetStringValue("");
            queryCollection[DicomTags.StudyTime].SetStringValue("");
            queryCollection[DicomTags.AccessionNumber].SetStringValue("");
            queryCollection[DicomTags.ModalitiesInStudy].SetStringValue("");
            queryCollection[DicomTags.ReferringPhysiciansName].SetStringValue("");

            queryCollection[DicomTags.NumberOfStudyRelatedInstances].SetStringValue("");
            queryCollection[DicomTags.NumberOfStudyRelatedSeries].SetStringValue("");

            //Apply query parameters
            if (!IsQueryParameterEmptyOrWildcard(queryOptions.PatientsName))
                queryCollection[DicomTags.PatientsName].SetStringValue(ToContainsQuery(queryOptions.PatientsName));

            // Patient ID, accession number and modality are sent trimmed without added wildcards.
            // They match exactly unless the user typed '*' themselves.
            if (!IsQueryParameterEmptyOrWildcard(queryOptions.PatientId))
                queryCollection[DicomTags.PatientId].SetStringValue(ToStartsWithQuery(queryOptions.PatientId, false));

            if (!IsQueryParameterEmptyOrWildcard(queryOptions.AccessionNumber))
                queryCollection[DicomTags.AccessionNumber].SetStringValue(ToStartsWithQuery(queryOptions.AccessionNumber, false));

            // Builds a DICOM date range in yyyyMMdd form. Equal bounds give one date, only an end
            // gives "-end", only a start gives "start-", and two different bounds give
            // "start-end". When both bounds are null no date key is set, and the return key stays
            // empty.
            if (queryOptions.StudyDate.Start != null || queryOptions.StudyDate.End != null)
            {
                // == on nullable DateTime compares values, and the extra null check keeps
                // both-null from counting as a single date. The outer condition already excludes
                // that case.
                if (queryOptions.StudyDate.Start == queryOptions.StudyDate.End && queryOptions.StudyDate.Start != null)
                {
                    // single date
                    string singleDate = queryOptions.StudyDate.Start.Value.ToString("yyyyMMdd");
                    queryCollection[DicomTags.StudyDate].SetStringValue(singleDate);
                }
                else if (queryOptions.StudyDate.Start == null && queryOptions.StudyDate.End != null)
                {
                    // up to end date
                    string endDate = ('-' + queryOptions.StudyDate.End.Value.ToString("yyyyMMdd"));
                    queryCollection[DicomTags.StudyDate].SetStringValue(endDate);
                }
                else if (queryOptions.StudyDate.Start != null && queryOptions.StudyDate.End == null)
                {
                    // from start date
                    string startDate = (queryOptions.StudyDate.Start.Value.ToString("yyyyMMdd") + '-');
                    queryCollection[DicomTags.StudyDate].SetStringValue(startDate);
                }
                else
                {
                    // Reached only when both bounds are set and differ.
                    string dateRange = String.Format("{0}-{1}",
                        queryOptions.StudyDate.Start.Value.ToString("yyyyMMdd"),
                        queryOptions.StudyDate.End.Value.ToString("yyyyMMdd"));
                    queryCollection[DicomTags.StudyDate].SetStringValue(dateRange);
                }
            }

            if (!IsQueryParameterEmptyOrWildcard(queryOptions.ModalitiesInStudy))
                queryCollection[DicomTags.ModalitiesInStudy].SetStringValue(ToStartsWithQuery(queryOptions.ModalitiesInStudy, false));

            if (!IsQueryParameterEmptyOrWildcard(queryOptions.ReferringPhysiciansName))
                queryCollection[DicomTags.ReferringPhysiciansName].SetStringValue(ToContainsQuery(queryOptions.ReferringPhysiciansName));

            return queryCollection;
        }

        /// <summary>
        /// Runs one image-level C-FIND on one station. The query is keyed by the series' patient
        /// ID, study UID and series UID, and the other keys are empty return keys. The null checks
        /// throw ArgumentNullException before any network traffic. Each response becomes a
        /// SopInstanceItemViewModel whose only source is this station and whose parent is the given
        /// series. Network or protocol exceptions pass on to the caller.
        /// </summary>
        private List<SopInstanceItemViewModel> QueryImageLevel(SeriesItemViewModel series, StationViewModel station)
        {
            if (series == null)
                throw new ArgumentNullException("series");

            if (series.Study == null)
                throw new ArgumentNullException("series.Study");

            if (series.Study.Patient == null)
                throw new ArgumentNullException("series.Study.Patient");

            if (station == null)
                throw new ArgumentNullException("station");

            DicomAttributeCollection queryCollection = new DicomAttributeCollection();

            //Query Retreive Level
            queryCollection[DicomTags.QueryRetrieveLevel].SetStringValue("IMAGE");

            //Patient Level
            queryCollection[DicomTags.PatientId].SetStringValue(series.Study.Patient.PatientId);

            //Study Level
            queryCollection[DicomTags.StudyInstanceUid].SetStringValue(series.Study.StudyInstanceUid);

            //Series Level 
            queryCollection[DicomTags.SeriesInstanceUid].SetStringValue(series.SeriesInstanceUid);

            // Return Keys
            queryCollection[DicomTags.InstanceNumber].SetStringValue("");
            queryCollection[DicomTags.SopClassUid].SetStringValue("");
            queryCollection[DicomTags.SopInstanceUid].SetStringValue("");
            queryCollection[DicomTags.AcquisitionDate].SetStringValue("");
            queryCollection[DicomTags.AcquisitionTime].SetStringValue("");


            // Disposed in the finally block, so the association resources are released even when
            // Find throws.
            FindScuBase scu = new StudyRootFindScu();

            try
            {
                var response = scu.Find(
                    LocalAE, station.AETitle, station.Host, station.Port, queryCollection);
                
             // The character set is fixed before LoadDicomFields reads the text attributes, so
             // names are decoded with the fallback charset when the response names none.
             List<DicomAttributeCollection> allReconvertedDataSets = new List<DicomAttributeCollection>();
             foreach (var dataset in response)
             {
                 allReconvertedDataSets.Add(ReplaceEmptySpecialCharacterSet(dataset));
             }


                // ToList runs inside the try block, so every dataset is mapped before the scu is
                // disposed.
                return allReconvertedDataSets.Select(ds =>
                {
                    SopInstanceItemViewModel sop = new SopInstanceItemViewModel();

                    sop.Sources.AddStation(station);
                    sop.Series = series;

                    ds.LoadDicomFields(sop);

                    return sop;
                })
                .ToList();
            }
            finally
            {
                if (scu != null)
                    scu.Dispose();
            }
        }

        /// <summary>
        /// Runs the image query on every station in the series' Sources in parallel. Results are
        /// merged by DicomComparer.AreSameSopInstances, so the first copy of an instance is kept
        /// and later stations are only added to its Sources. A station that fails is skipped
        /// silently, so the result may be partial or empty. An empty Sources list throws before any
        /// work is queued.
        /// </summary>
        List<SopInstanceItemViewModel> QueryImageLevel(ItemViewModel serie)
        {
            SeriesItemViewModel serieItem = serie as SeriesItemViewModel;

            if(serieItem == null)
                throw new ArgumentException("Serie Argument must be of type SeriesItemViewModel and not null.");

            StationsList stations = serieItem.Sources;

            if (stations.Count == 0)
                throw new InvalidOperationException("No source stations defined.");

            // One event per station, in the same order as the stations list. Each work item finds
            // its own event with IndexOf.
            ManualResetEvent[] completedEvents = new ManualResetEvent[stations.Count];
            for (int i = 0; i < completedEvents.Length; i++)
            {
                completedEvents[i] = new ManualResetEvent(false);
            }

            List<SopInstanceItemViewModel> mergedResults = new List<SopInstanceItemViewModel>();

            foreach (var station in stations)
            {
                // Each work item captures its own copy of the loop variable, so it queries and
                // records its own station.
                var localStation = station;

                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    try
                    {
                        List<SopInstanceItemViewModel> singleResults = QueryImageLevel(serieItem, localStation);

                        // Work items finish in any order and at the same time, so the shared list
                        // is only read and changed under this lock. The FirstOrDefault scan makes
                        // each merge linear in the results gathered so far.
                        lock (mergedResults)
                        {
                            foreach (SopInstanceItemViewModel item in singleResults)
                            {
                                var known = mergedResults.FirstOrDefault(sop => DicomComparer.AreSameSopInstances(sop, item));
                                if (known == null)
                                    mergedResults.Add(item);
                                else
                                    known.Sources.AddStation(localStation);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignore error and go on
                    }
                    finally
                    {
                        // Setting the event in finally makes the wait below end even when this
                        // station's query throws.
                        completedEvents[stations.IndexOf(localStation)].Set();
                    }
                });
            }

            // WaitHandle.WaitAll with several handles throws on an STA thread, such as a UI
            // thread. The wait runs on a pool thread, and the caller waits on one event, so this
            // method can be called from such a thread.
            ManualResetEvent allCompletedEvent = new ManualResetEvent(false);

            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                WaitHandle.WaitAll(completedEvents);
                allCompletedEvent.Set();
            });

            allCompletedEvent.WaitOne();

            // By now every work item has set its event and touches it no more, so the handles can
            // be closed.
            foreach (ManualResetEvent completedEvent in completedEvents)
                completedEvent.Close();
            allCompletedEvent.Close();

            return mergedResults;
        }

        /// <summary>
        /// Runs one series-level C-FIND on one station for the study's patient ID and study UID. It
        /// returns series linked to that study, with this station as their first source. The
        /// argument checks and scu handling match the image-level query.
        /// </summary>
        List<SeriesItemViewModel> QuerySeriesLevel(StudyItemViewModel study, StationViewModel station)
        {
            if (study == null)
                throw new ArgumentNullException("study");

            if (study.Patient == null)
                throw new ArgumentNullException("study.Patient");

            if (station == null)
                throw new ArgumentNullException("station");

            DicomAttributeCollection queryCollection = new DicomAttributeCollection();

            //Series Level
            queryCollection[DicomTags.QueryRetrieveLevel].SetStringValue("SERIES");

            //Patient Level
            queryCollection[DicomTags.PatientId].SetStringValue(study.Patient.PatientId);

            //Study Level
            queryCollection[DicomTags.StudyInstanceUid].SetStringValue(study.StudyInstanceUid);

            //Series Level 
            queryCollection[DicomTags.SeriesInstanceUid].SetStringValue("");
            queryCollection[DicomTags.SeriesNumber].SetStringValue("");
            queryCollection[DicomTags.Modality].SetStringValue("");
            queryCollection[DicomTags.SeriesDescription].SetStringValue("");
            queryCollection[DicomTags.NumberOfSeriesRelatedInstances].SetStringValue("");

            // Return Keys
            queryCollection[DicomTags.SeriesDate].SetStringValue("");
            queryCollection[DicomTags.SeriesTime].SetStringValue("");

            FindScuBase scu = new StudyRootFindScu();

            try
            {
                var response = scu.Find(
                    LocalAE, station.AETitle, station.Host, station.Port, queryCollection);

                List<DicomAttributeCollection> allReconvertedDataSets = new List<DicomAttributeCollection>();
                foreach (var dataset in response)
                {
                    allReconvertedDataSets.Add(ReplaceEmptySpecialCharacterSet(dataset));
                }

                return allReconvertedDataSets.Select(ds =>
                {
                    SeriesItemViewModel serie = new SeriesItemViewModel();

                    serie.Sources.AddStation(station);
                    serie.Study = study;
                    // This delegate runs only when the series' children are loaded. By then the
                    // merge may have added more stations to Sources, so the image query reaches
                    // all of them.
                    serie.LoadChildrenDelegate = delegate(ItemViewModel theSerie)
                    {
                        return QueryImageLevel(theSerie).Cast<ItemViewModel>().ToList();
                    };

                    ds.LoadDicomFields(serie);

                    return serie;
                })
                .ToList();
            }
            finally
            {
                if (scu != null)
                    scu.Dispose();
            }
        }

        /// <summary>
        /// Does for series what the image-level overload does for instances. It queries every
        /// station in the study's Sources in parallel, merges by DicomComparer.AreSameSeries,
        /// ignores failing stations and blocks until all are done.
        /// </summary>
        List<SeriesItemViewModel> QuerySeriesLevel(ItemViewModel study)
        {
            StudyItemViewModel studyItem = study as StudyItemViewModel;

            if(studyItem == null)
                throw new ArgumentException("Study Argument must be of type StudyItemViewModel and no null.");

            StationsList stations = study.Sources;

            if (stations.Count == 0)
                throw new InvalidOperationException("No source stations defined.");

            ManualResetEvent[] completedEvents = new ManualResetEvent[stations.Count];
            for (int i = 0; i < completedEvents.Length; i++)
            {
                completedEvents[i] = new ManualResetEvent(false);
            }

            List<SeriesItemViewModel> mergedResults = new List<SeriesItemViewModel>();

            foreach (var station in stations)
            {
                var localStation = station;

                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    try
                    {
                        List<SeriesItemViewModel> singleResults = QuerySeriesLevel(studyItem, localStation);
                        lock (mergedResults)
                        {
                            foreach (SeriesItemViewModel item in singleResults)
                            {
                                var known = mergedResults.FirstOrDefault(serie => DicomComparer.AreSameSeries(serie, item));
                                if (known == null)
                                    mergedResults.Add(item);
                                else
                                    known.Sources.AddStation(localStation);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignore error and go on
                    }
                    finally
                    {
                        completedEvents[stations.IndexOf(localStation)].Set();
                    }
                });
            }

            // A pool thread waits on all the per-station events, as in the image-level overload,
            // so the caller waits on one handle.
            ManualResetEvent allCompletedEvent = new ManualResetEvent(false);

            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                WaitHandle.WaitAll(completedEvents);
                allCompletedEvent.Set();
            });

            allCompletedEvent.WaitOne();

            foreach (ManualResetEvent completedEvent in completedEvents)
                completedEvent.Close();
            allCompletedEvent.Close();

            return mergedResults;
        }

        /// <summary>
        /// Maps each ScuOperationStatus value to the ScuStatus of the same name. Any other value,
        /// such as a state added to the library enum, throws NotSupportedException. Used by the
        /// status poller and by the final status update.
        /// </summary>
        ScuStatus ScuOperationStatus2ScuStatus(ScuOperationStatus status)
        {
            ScuOperationStatus s = status;
            switch (s)
            {
                case ScuOperationStatus.NotRunning:
                    return ScuStatus.NotRunning;
                case ScuOperationStatus.Running:
                    return ScuStatus.Running;
                case ScuOperationStatus.TimeoutExpired:
                    return ScuStatus.TimeoutExpired;
                case ScuOperationStatus.Canceled:
                    return ScuStatus.Canceled;
                case ScuOperationStatus.Failed:
                    return ScuStatus.Failed;
                case ScuOperationStatus.ConnectFailed:
                    return ScuStatus.ConnectFailed;
                case ScuOperationStatus.AssociationRejected:
                    return ScuStatus.AssociationRejected;
                case ScuOperationStatus.NetworkError:
                    return ScuStatus.NetworkError;
                case ScuOperationStatus.UnexpectedMessage:
                    return ScuStatus.UnexpectedMessage;
                default:
                    throw new NotSupportedException(string.Format("Unknown State {0}", status));
            }
        }

        /// <summary>
        /// Queries one station at study level and reports progress through station.LastStatus and
        /// LastStatusDescription. A polling work item copies the scu status every 50 ms while Find
        /// blocks. The result is at most 100 studies, sorted by patient name and then study date.
        /// Query failures are caught and recorded on the station rather than thrown, and
        /// onCompleted gets the scu in every case before it is disposed.
        /// </summary>
        private List<StudyItemViewModel> QueryStudyRoot(QueryParameters query, StationViewModel station, Action<StudyRootFindScu> onCompleted)
        {
            if (query == null)
                throw new ArgumentException("query");

            if (station == null)
                throw new ArgumentException("station");

            DicomAttributeCollection queryCollection = CreateStudyRootQuery(query);
            queryCollection[DicomTags.QueryRetrieveLevel].SetStringValue("STUDY");

            Logger.DebugFormat("Querying studies from '{0}'\n{1}", station, queryCollection.Dump(string.Empty, DicomDumpOptions.None));

            List<StudyItemViewModel> listOfStudies = new List<StudyItemViewModel>();

            using (StudyRootFindScu findScu = new StudyRootFindScu())
            {
                // Asks the scu for at most 100 results. The Take(100) below also caps the mapped
                // list at 100.
                findScu.MaxResults = 100;

                // The poller loops until stopPolling sets this flag. stopPolling then waits on
                // pollingStopped, so no poll can overwrite the final status written after it.
                bool cancelScuStatusPolling = false;
                ManualResetEvent pollingStopped = new ManualResetEvent(false);
                Action stopPolling = delegate { cancelScuStatusPolling = true; pollingStopped.WaitOne(); };
                ThreadPool.QueueUserWorkItem(delegate(object dummy)
                    {
                        do
                        {
                            // A NotRunning status is not copied, and a description is copied only
                            // when it is not empty. An earlier message is not blanked.
                            if (findScu.Status != ScuOperationStatus.NotRunning)
                                station.LastStatus = ScuOperationStatus2ScuStatus(findScu.Status);

                            if (!string.IsNullOrEmpty(findScu.FailureDescription))
                                station.LastStatusDescription = findScu.FailureDescription;

                            Thread.Sleep(50);
                        }
                        while (!cancelScuStatusPolling);

                        pollingStopped.Set();
                    }
                    );

                try
                {
                    station.LastStatus = ScuStatus.Running;
                    station.LastStatusDescription = "Query is running...";

                    var response = findScu.Find(LocalAE, station.AETitle, station.Host, station.Port, queryCollection);
                    {
                        // A Failed status becomes an exception, so the catch below records the
                        // failure description on the station.
                        if (findScu.Status == ScuOperationStatus.Failed)
                            throw new DicomException(findScu.FailureDescription);

                        List<DicomAttributeCollection> allReconvertedDataSets = new List<DicomAttributeCollection>();
                        foreach (var dataset in response)
                        {
                            allReconvertedDataSets.Add(ReplaceEmptySpecialCharacterSet(dataset));
                        }


                        // Missing or unreadable study dates read as DateTime.MinValue and sort
                        // first within a patient. The first 100 in this order are kept.
                        var firstTakes = allReconvertedDataSets
                            .OrderBy(patient => patient[DicomTags.PatientsName].ToString())
                            .ThenBy(study => study[DicomTags.StudyDate].GetDateTime(0, DateTime.MinValue))
                            .Take(100);

                        foreach (DicomAttributeCollection item in firstTakes)
                        {
                            
                            PatientItemViewModel patient = new PatientItemViewModel();
                            item.LoadDicomFields(patient);

                            // A birth date equal to DelphiNullDate is treated as unknown and
                            // cleared to null.
                            if (patient.PatientsBirthDate == DelphiNullDate)
                                patient.PatientsBirthDate = null;

                            StudyItemViewModel study = new StudyItemViewModel();
                            study.Sources.AddStation(station);
                            study.Patient = patient;
                            // Series are fetched only when the study's children are loaded, and at
                            // that point they come from every station then listed in its Sources.
                            study.LoadChildrenDelegate = delegate(ItemViewModel theStudy)
                            {
                                return QuerySeriesLevel(theStudy).Cast<ItemViewModel>().ToList();
                            };

                            // Patient and study are filled from the same response dataset, because
                            // a study-root response carries both levels.
                            item.LoadDicomFields(study);

                            listOfStudies.Add(study);
                        }
                    }

                    // Polling must stop before the final status is written, or the poller could
                    // replace SuccessfullyCompleted with the raw scu status.
                    stopPolling();

                    if (findScu.ResultStatus == DicomState.Success)
                    {
                        station.LastStatus = ScuStatus.SuccessfullyCompleted;
                        // The count comes from the scu's Results, which can be larger than
                        // listOfStudies because that list is capped at 100.
                        station.LastStatusDescription = string.Format("{0} studies retrieved.", findScu.Results.Count);
                    }
                }
                catch (Exception ex)
                {
                    stopPolling();

                    station.LastStatus = ScuStatus.Failed;
                    station.LastStatusDescription = ex.Message;
                }
                finally
                {
                    // Closed only after stopPolling has seen pollingStopped set, so the poller no
                    // longer uses it.
                    pollingStopped.Close();

                    // When the result is not Success, LastStatus ends as the mapped scu status,
                    // even after the catch has set Failed.
                    if (findScu.ResultStatus != DicomState.Success)
                        station.LastStatus = ScuOperationStatus2ScuStatus(findScu.Status);

                    // A NotRunning scu counts as finished normally for logging, and any other
                    // status is logged as an error with its description.
                    if (findScu.Status == ScuOperationStatus.NotRunning)
                    {
                        Logger.InfoFormat("{0} studies received from '{1}'", listOfStudies.Count, station);
                    }
                    else
                    {
                        Logger.ErrorFormat("Querying studies from '{0}' failed - '{1}'", station, findScu.FailureDescription);
                    }

                    // Called inside the using block, so the callback sees the scu and its results
                    // before disposal.
                    if (onCompleted != null)
                        onCompleted(findScu);
                }
            }

            return listOfStudies;
        }

        /// <summary>
        /// Returns the dataset unchanged when no fallback charset is configured or the dataset
        /// already has a non-empty Specific Character Set. Otherwise it writes the dataset to
        /// memory as a DICOM file and reads it back into a file whose SpecificCharacterSet is
        /// preset, so the text values are decoded with that charset. The caller gets a copy of the
        /// re-read dataset.
        /// </summary>
        private DicomAttributeCollection ReplaceEmptySpecialCharacterSet(DicomAttributeCollection dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");

            string charset = FallBackCharset;

            if (string.IsNullOrWhiteSpace(charset))
                return dataSet;

            DicomAttribute attribute = dataSet.GetAttribute(DicomTags.SpecificCharacterSet);
            // Both a missing attribute and one present but null or empty count as no charset.
            if (!dataSet.Contains(DicomTags.SpecificCharacterSet) || (attribute.IsNull || attribute.IsEmpty))
            {
                // Convert data into stream
                MemoryStream stream = new MemoryStream();
                // Wraps the dataset with an empty file name and empty meta information, only so it
                // can be saved to the stream.
                DicomFile file = new DicomFile("", new DicomAttributeCollection(), dataSet);
                file.Save(stream, DicomWriteOptions.WriteFragmentOffsetTable);

                // Convert data stream as special-character-adjustable DicomFile
                DicomFile newfile = new DicomFile();
                newfile.DataSet.SpecificCharacterSet = charset;
                newfile.Load(stream);

                // Copy returns a dataset separate from the temporary file object.
                return newfile.DataSet.Copy();
            }
            
            return dataSet;
        }

        /// <summary>
        /// Entry point: queries every target station in parallel, merges studies by
        /// DicomComparer.AreSameStudies and blocks until all stations are done. The single-station
        /// query records its own failures, so onError receives only exceptions from outside that
        /// handling, such as one thrown by onQueryCompleted. onQueryCompleted runs on pool threads,
        /// once per station.
        /// </summary>
        public List<StudyItemViewModel> QueryStudyRoot(QueryParameters query, Action<FindScuBase> onQueryCompleted, Action<MultiSourceFindScu, Exception> onError)
        {
            List<StationViewModel> stations = GetStationsToQuery();

            if (query == null)
                throw new ArgumentNullException("query");

            if (stations.Count == 0)
                throw new InvalidOperationException("No stations to query defined.");

            Logger.DebugFormat("Querying {0}", string.Join(", ", stations.Select(s => s.AETitle)));

            ManualResetEvent[] completedEvents = new ManualResetEvent[stations.Count];
            for (int i = 0; i < completedEvents.Length; i++)
            {
                completedEvents[i] = new ManualResetEvent(false);
            }

            List<StudyItemViewModel> mergedResults = new List<StudyItemViewModel>();

            foreach (var station in stations)
            {
                var localStation = station;

                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    try
                    {
                        // The wrapper passes the StudyRootFindScu on as a FindScuBase and skips
                        // the call when no callback was given.
                        var singleResults = QueryStudyRoot(
                            query, localStation, delegate(StudyRootFindScu findScu) { if (onQueryCompleted != null) onQueryCompleted(findScu); });

                        lock (mergedResults)
                        {
                            foreach (var item in singleResults)
                            {
                                // A study found on several stations keeps them all as its sources.
                                var known = mergedResults.FirstOrDefault(study => DicomComparer.AreSameStudies(study, item));
                                if (known == null)
                                    mergedResults.Add(item);
                                else
                                    known.Sources.AddStation(localStation);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (onError != null) onError(this, ex);
                    }
                    finally
                    {
                        completedEvents[stations.IndexOf(localStation)].Set();
                    }
                });
            }

            // Waits directly on the calling thread. WaitAll accepts at most 64 handles, so this
            // allows at most 64 target stations.
            WaitHandle.WaitAll(completedEvents);

            foreach (ManualResetEvent completedEvent in completedEvents)
                completedEvent.Close();

            return mergedResults;
        }
        #endregion

        /// <summary>
        /// Stations to choose from. Only those whose IsQueryTarget is set are queried by the public
        /// QueryStudyRoot.
        /// </summary>
        public List<StationViewModel> Stations { get; set; }
        /// <summary>
        /// Calling AE title sent in every association this class opens.
        /// </summary>
        public string LocalAE { get; set; }
        /// <summary>Charset for responses without (0008,0005); the configuration's FallBackCharset.</summary>
        public string FallBackCharset { get; set; }

        /// <summary>
        /// A patient birth date equal to this value is cleared to null when studies are loaded.
        /// </summary>
        private DateTime DelphiNullDate = new DateTime(1899, 12, 30, 0, 0, 0);
        /// <summary>
        /// One logger shared by all instances for debug, info and error messages.
        /// </summary>
        private static ILog Logger = LogManager.GetLogger(typeof(MultiSourceFindScu));
    }
}
