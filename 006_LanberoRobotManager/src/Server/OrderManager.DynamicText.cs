/*
 * Resolves one named placeholder of a medium's label into display strings taken from the medium,
 * its order, the order's client and its SOP instances. The first SOP instance of the order also
 * decides which DICOM file is read from disk; that header is loaded before the switch, so only the
 * two header-based cases use it. Each case fills a shared result list: single values add one
 * entry, text blocks add one multi-line entry, and table cases add a fixed number of entries per
 * study, series or patient group. Any exception inside the switch is logged and the list built so
 * far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ClearCanvas.Dicom;
using Lanbero.RobotManager.Server.Entities;


namespace Lanbero.RobotManager.Server
{
    /// <summary>
    /// Entry class handling orders.
    /// </summary>
    public partial class OrderManager
    {
        /// <summary>
        /// Replaces placeholders in dynamic text fields
        /// </summary>
        /// <param name="mediumObject">The medium object</param>
        /// <param name="propertyName">The visual elements' property which comes from type FormattedText.</param>
        /// <returns>A list of resolved values.</returns>
        public static List<String> ResolveDynamicText(Object mediumObject, String propertyName)
        {
            //Assume that the object is a medium object.
            Medium medium = mediumObject as Medium;
            // The list is returned in every exit path below, so callers get an empty list rather
            // than null when nothing resolves.
            List<string> texts = new List<string>();

            // A null argument or an object of another type ends here with an empty list; no
            // default entry is added in this path.
            if (medium == null)
            {
                return texts;
            }

            // This runs before the try block, so the order must hold at least one SOP instance or
            // ElementAt throws straight to the caller.
            SopInstance sopInDB = medium.Order.SopInstances.ElementAt(0); // take first of this Study
            DicomFile file = null;

            // The header is read only when the stored path exists on disk; otherwise file stays
            // null and the institutionaldepartmentname and operatorsname cases add nothing.
            if (File.Exists(sopInDB.FilePath))
            {
                try
                {
                    // Errors from either step are logged and not rethrown, so every other
                    // placeholder still resolves; file remains null only if the path is missing or
                    // the constructor itself throws.
                    file = new DicomFile(sopInDB.FilePath);
                    file.Load(DicomReadOptions.Default | DicomReadOptions.StorePixelDataReferences);
                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("Failed to resolve label text from DICOM header - {0}", ex.Message);
                }
            }

            //when a property could not be resolved, this will be added to the result list.
            const string NULLPROPERTY = "";

            // FIRST selects the order's first SOP instance, which stands in for the whole order in
            // the patient, study and series fields that read a single value.
            const int FIRST = 0;
            try
            {
                // Matching is on the lower-cased name, so "PatientsName" and "patientsname" hit
                // the same case; a null propertyName throws here and is caught below, giving an
                // empty list.
                switch (propertyName.ToLower())
                {
                    case "patientsname":
                        {
                            texts.Add(medium.Order.PatientName);
                        }
                        break;

                    // Dates go through ToRobotManagerShortDate so every date placeholder shares
                    // one format; this case adds its result without a null check.
                    case "dateofbirth":
                        {
                            texts.Add(medium.Order.SopInstances.ElementAt(FIRST).PatientsBirthdate.ToRobotManagerShortDate());
                        }
                        break;
                    case "patientsid":
                        {
                            // Most single-value cases below add an entry only when the source is
                            // not null, so a missing value yields an empty list rather than a null
                            // entry.
                            if (medium.Order.SopInstances.ElementAt(FIRST).PatientId != null)
                            {
                                texts.Add(medium.Order.SopInstances.ElementAt(FIRST).PatientId);
                            }
                        }
                        break;

                    case "physician":
                        // The client cases read fields of the order's client; with a null field
                        // the list stays empty.
                        if (medium.Order.Client.PhysiciansName != null)
                        {
                            texts.Add(medium.Order.Client.PhysiciansName);
                        }
                        break;
                    case "institute":
                        if (medium.Order.Client.Institute != null)
                        {
                            texts.Add(medium.Order.Client.Institute);
                        }
                        break;
                    case "street":
                        if (medium.Order.Client.Address != null)
                        {
                            texts.Add(medium.Order.Client.Address);
                        }
                        break;
                    case "postalcode":
                        if (medium.Order.Client.PostalCode != null)
                        {
                            texts.Add(medium.Order.Client.PostalCode);
                        }
                        break;
                    case "city":
                        if (medium.Order.Client.City != null)
                        {
                            texts.Add(medium.Order.Client.City);
                        }
                        break;
                    case "telephone":
                        if (medium.Order.Client.Phone != null)
                        {
                            texts.Add(medium.Order.Client.Phone);
                        }
                        break;
                    case "email":
                        if (medium.Order.Client.EMail != null)
                        {
                            texts.Add(medium.Order.Client.EMail);
                        }
                        break;
                    case "fax":
                        if (medium.Order.Client.Fax != null)
                        {
                            texts.Add(medium.Order.Client.Fax);
                        }
                        break;
                    case "teleradiology":
                        if (medium.Order.Client.TeleRadiology != null)
                        {
                            texts.Add(medium.Order.Client.TeleRadiology);
                        }
                        break;
                    case "website":
                        if (medium.Order.Client.UrlWebsite != null)
                        {
                            texts.Add(medium.Order.Client.UrlWebsite);
                        }
                        break;
                    // The production date is the server's current day, not a value stored with the
                    // order.
                    case "productiondate":
                        {
                            texts.Add(DateTime.Today.ToRobotManagerShortDate());
                        }
                        break;

                    case "mediumtype":
                        if (medium.Order.MediumType.ToString() != null)
                        {
                            texts.Add(medium.Order.MediumType.ToString());
                        }
                        break;
                    case "aetitle":
                        if (medium.Order.AETile != null)
                        {
                            texts.Add(medium.Order.AETile);
                        }
                        break;
                    case "studydescription":
                        {
                            string result = string.Empty;

                            // only unique strings
                            var studySets = medium.Order.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            // Only the first instance of each study supplies the description; each
                            // line ends with CRLF, so two studies give "A\r\nB\r\n" as one list
                            // entry.
                            foreach (var studySet in studySets)
                            {
                                if (studySet.ElementAt(0).StudyDescription != null)
                                    result += studySet.ElementAt(0).StudyDescription + "\r\n";
                            }

                            texts.Add(result);
                        }
                        break;
                    case "studydate":
                        {
                            texts.Add(medium.Order.SopInstances.ElementAt(FIRST).StudyDate.ToRobotManagerShortDate());
                        }
                        break;
                    // The case label is matched exactly as spelled, so renaming it would break
                    // placeholders that use this spelling.
                    case "dateofstudywithdescritpion":
                        {
                            string result = string.Empty;
// only unique strings
                            var studySets = medium.Order.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                // only without empty
                                var studyDescription = studySet.ElementAt(0).StudyDescription;
                                var studyDate = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();
                                
                                // A group is skipped only when the description is null or empty
                                // and the formatted date is empty as well; a null description
                                // formats as nothing, leaving a leading space before the date.
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                    result += string.Format("{0} {1}\r\n", studyDescription, studyDate);
                            }

                            texts.Add(result);
                        }
                        break;
                    case "modality":
                        {
                            if (medium.Order.SopInstances.ElementAt(FIRST).Modality != null)
                            {
                                texts.Add(medium.Order.SopInstances.ElementAt(FIRST).Modality);
                            }
                        }
                        break;

                    case ("mediumname"):
                        {
                            if (medium.VolumeId != null)
                            {
                                texts.Add(medium.VolumeId);
                            }
                        }
                        break;
                    // The medium's 1-based position among the order's mediums is found by counting
                    // until the same object is reached with ==.
                    case ("mediuminordernr"):
                        {
                            int nr = 1;
                            // Example: for the third of four mediums the loop increments twice and
                            // breaks, giving "3/4"; if the medium is not found, nr ends at the
                            // count plus one.
                            foreach (Medium mi in medium.Order.Mediums)
                            {
                                if (mi == medium)
                                {
                                    break;
                                }
                                else
                                {
                                    nr++;
                                }
                            }

                            // Count() walks the Mediums collection again; the denominator is the
                            // total number of mediums in the order.
                            texts.Add(String.Format("{0}/{1}", nr, medium.Order.Mediums.Count()));

                            break;
                        }
                    // Unlike mediumname, VolumeId is added without a null check, so a null value
                    // becomes a null entry in the list.
                    case ("productionnr"):
                        {
                            texts.Add(medium.VolumeId);
                        }
                        break;

                    // The media size type is a lazily loaded reference, so it is loaded before its
                    // Description is read.
                    case ("disctype"):
                        {
                            if (!medium.MediaSizeTypeReference.IsLoaded)
                                medium.MediaSizeTypeReference.Load();

                            if (medium.MediaSizeType.Description != null)
                            {
                                texts.Add(medium.MediaSizeType.Description);
                            }
                        }
                        break;

                    case ("password"):
                        {
                            if (medium.Order.Password != null)
                            {
                                texts.Add(medium.Order.Password);
                            }
                        }
                        break;
                    // These two cases read tags straight from the DICOM header loaded above and
                    // add nothing when no file was read.
                    case ("institutionaldepartmentname"):
                        {
                            if (file != null)
                            {
                                // The uint packs group and element as group shifted left 16 bits
                                // plus element: 0x0008 << 16 is 524288, plus 0x1040 (4160) gives
                                // 528448.
                                const uint institutionalDepartmentName = 528448; // (0008,1040)
                                texts.Add(file.DataSet[institutionalDepartmentName].ToString());
                            }
                        }
                        break;
                    case ("operatorsname"):
                        {
                            if (file != null)
                            {
                                // Same packing: 524288 plus 0x1070 (4208) gives 528496.
                                const uint operatorsName = 528496; // (0008,1070)
                                texts.Add(file.DataSet[operatorsName].ToString());
                            }
                        }
                        break;
                    case ("dateofseries"):
                        {
                            texts.Add(medium.Order.SopInstances.ElementAt(FIRST).SeriesDate.ToRobotManagerShortDate());
                        }
                        break;
                    // Unlike the study cases, the series cases use only the SOP instances on this
                    // medium, not the whole order.
                    case ("seriesdescription"):
                        {
                            string result = string.Empty;

                            // The medium's SOP instance collection is loaded on demand, because
                            // grouping an unloaded collection would see no instances.
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique strings
                            var seriesSets = medium.SopInstances.GroupBy(sop => sop.SeriesInstanceUid);

                            foreach (var seriesSet in seriesSets)
                            {
                                if (seriesSet.ElementAt(0).SeriesDescription != null)
                                    result += seriesSet.ElementAt(0).SeriesDescription + "\r\n";
                            }

                            texts.Add(result);
                        }
                        break;
                    // SeriesDescription with date and only unique strings
                    case ("dateofserieswithdescription"):
                        {
                            string result = string.Empty;

                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique strings
                            var seriesSets = medium.SopInstances.GroupBy(sop => sop.SeriesInstanceUid);
                            
                            // One line per distinct SeriesInstanceUid, built from the first
                            // instance of each series and kept only when the description or the
                            // formatted date is non-empty.
                            foreach (var seriesSet in seriesSets)
                            {
                                var seriesDescription = seriesSet.ElementAt(0).SeriesDescription;
                                var seriesDate = seriesSet.ElementAt(0).SeriesDate.ToRobotManagerShortDate();
                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(seriesDescription) || !string.IsNullOrEmpty(seriesDate))
                                    result += string.Format("{0} {1}\r\n", seriesDescription, seriesDate);
                            }

                            texts.Add(result);
                        }
                        break;

                    // The table cases return a flat list: each kept study adds two entries,
                    // description then date, so consecutive pairs form one row.
                    case ("studiestable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);
                            
                            foreach (var studySet in studySets)
                            {
                                var studyDescription = studySet.ElementAt(0).StudyDescription;
                                var studyDate   = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();

                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(studyDescription);
                                    texts.Add(studyDate);
                                }
                            }

                        }
                        break;
                    
                    // Patients are grouped by name, not by ID, so two IDs under one name form a
                    // single row built from the first instance.
                    case ("patientstable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var patientSets = medium.SopInstances.GroupBy(sop => sop.PatientName);
                            
                            foreach (var patientSet in patientSets)
                            {
                                var name   = patientSet.ElementAt(0).PatientName;
                                var birth  = patientSet.ElementAt(0).PatientsBirthdate.ToRobotManagerShortDate();
                                var nr     = patientSet.ElementAt(0).PatientId;
                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(birth))
                                {
                                    // Each row adds three entries, name, birth date and ID, and
                                    // the ID is added even when it is null, so the stride stays
                                    // three.
                                    texts.Add(name);
                                    texts.Add(birth);
                                    texts.Add(nr);
                                }
                            }
                        }
                        break;

                        // Three entries per study: description, modalities and date.
                        case ("studiesmodalitytable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var studyDescription = studySet.ElementAt(0).StudyDescription;
                                // All distinct modalities within the study are joined with a
                                // slash, for example instances CT, CT and PR give "CT/PR"; the
                                // later table cases join with a comma and space instead.
                                var modality = String.Join("/", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                var studyDate = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();
                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(studyDescription);
                                    texts.Add(modality);
                                    texts.Add(studyDate);
                                }
                            }

                        }
                        break;
                        // Two entries per series, description then date, from the first instance
                        // of each series on this medium.
                        case ("seriestable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var seriesSets = medium.SopInstances.GroupBy(sop => sop.SeriesInstanceUid);

                            foreach (var seriesSet in seriesSets)
                            {
                                var seriesDescription = seriesSet.ElementAt(0).SeriesDescription;
                                var seriesDate   = seriesSet.ElementAt(0).SeriesDate.ToRobotManagerShortDate();

                                // only without empty and null values
                                if (!string.IsNullOrEmpty(seriesDescription) || !string.IsNullOrEmpty(seriesDate))
                                {
                                    texts.Add(seriesDescription);
                                    texts.Add(seriesDate);
                                }
                            }

                        }
                        break;
                        case ("seriesmodalitytable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var seriesSets = medium.SopInstances.GroupBy(sop => sop.SeriesInstanceUid);

                            foreach (var seriesSet in seriesSets)
                            {
                                var seriesDescription = seriesSet.ElementAt(0).SeriesDescription;
                                // Unlike the study tables, modality here comes from the first
                                // instance of the series only, not from a join of all its
                                // instances.
                                var modality        = seriesSet.ElementAt(0).Modality;
                                var seriesDate      = seriesSet.ElementAt(0).SeriesDate.ToRobotManagerShortDate();

                                // only without empty and null values
                                if (!string.IsNullOrEmpty(seriesDescription) || !string.IsNullOrEmpty(seriesDate))
                                {
                                    texts.Add(seriesDescription);
                                    texts.Add(modality);
                                    texts.Add(seriesDate);
                                }
                            }

                        }
                        break;
                        // Same data as studiesmodalitytable, but the entries are ordered modality,
                        // description, date and modalities are joined with ", ".
                        case ("studiesmodalitydescriptiondatetable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var studyDescription = studySet.ElementAt(0).StudyDescription;
                                var modality = String.Join(", ", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                var studyDate = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();

                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(modality);
                                    texts.Add(studyDescription);
                                    texts.Add(studyDate);
                                }
                            }

                        }
                        break;
                        // Same data again, ordered modality, date, description; only the order of
                        // the three entries differs from the case above.
                        case ("studiesmodalitydatedescriptiontable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var studyDescription = studySet.ElementAt(0).StudyDescription;
                                var modality = String.Join(", ", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                var studyDate   = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();

                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(modality);
                                    texts.Add(studyDate);
                                    texts.Add(studyDescription);
                                }
                            }

                        }
                        break;
                        // Four entries per study: date, patient name from the study's first
                        // instance, modalities, description.
                        case ("studiesdatepatientnamemodalitydescriptiontable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var studyDate            = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();
                                var patientName          = studySet.ElementAt(0).PatientName;
                                var studyDescription     = studySet.ElementAt(0).StudyDescription;
                                var modality             = String.Join(", ", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(studyDate);
                                    texts.Add(patientName);
                                    texts.Add(modality);
                                    texts.Add(studyDescription);
                                }
                            }

                        }
                        break;
                       // Same four values as the case above, but ordered patient name, modalities,
                       // description, date.
                       case ("studiespatientnamemodalitydescriptiondatetable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var studyDate            = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();
                                var patientName          = studySet.ElementAt(0).PatientName;
                                var studyDescription     = studySet.ElementAt(0).StudyDescription;
                                var modality             = String.Join(", ", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                
                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDescription) || !string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(patientName);
                                    texts.Add(modality);
                                    texts.Add(studyDescription);
                                    texts.Add(studyDate);
                                }
                            }

                        }
                        break;
                        // Two entries per study, modalities then date.
                        case ("modalitydatetable"):
                        {
                            if (!medium.SopInstances.IsLoaded)
                                medium.SopInstances.Load();

                            // only unique rows
                            var studySets = medium.SopInstances.GroupBy(sop => sop.StudyInstanceUid);

                            foreach (var studySet in studySets)
                            {
                                var modality = String.Join(", ", studySet.Select(sop => sop.Modality).Distinct().ToArray());
                                var studyDate   = studySet.ElementAt(0).StudyDate.ToRobotManagerShortDate();

                                // only without empty and null values
                                if (!string.IsNullOrEmpty(studyDate))
                                {
                                    texts.Add(modality);
                                    texts.Add(studyDate);
                                }
                            }

                        }
                        break;
                    // An unknown placeholder name yields a list with exactly one entry, the
                    // NULLPROPERTY constant, so the caller still receives a value for that field.
                    default:
                        {
                            texts.Add(NULLPROPERTY);
                            return texts;
                        }
                }

            }
            catch (Exception ex)
            {
                // Entries added before the failure stay in the list, so a table case that fails
                // midway returns its completed rows.
                Logger.Error("Failed to create dynamic label text.", ex);
                return texts;
            }

            // Known cases that found nothing reach here with an empty list; the table cases may
            // return any multiple of their row width.
            return texts;
        }

    }
}
