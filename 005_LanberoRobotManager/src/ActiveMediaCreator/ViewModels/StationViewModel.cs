/*
 * Holds the connection and filter settings of one DICOM station, together with the last status
 * reported for it. Each property raises PropertyChanged only when the assigned value differs from
 * the stored one. The accepted and excluded modality lists are each kept as one string whose
 * entries are separated by '/'. The add and remove methods upper-case their argument, split that
 * string into a list, edit the list and join it back, so they match only entries that are already
 * upper case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MVVMFramework;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    public class StationViewModel : NotifyingObject
    {
        #region Public Fields

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string Host
        {
            get
            {
                return _Host;
            }
            set
            {
                if (value != _Host)
                {
                    _Host = value;
                    OnPropertyChanged("Host");
                }
            }
        }

        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                if (value != _Port)
                {
                    _Port = value;
                    OnPropertyChanged("Port");
                }
            }
        }

        public string AETitle
        {
            get
            {
                return _AETitle;
            }
            set
            {
                if (value != _AETitle)
                {
                    _AETitle = value;
                    OnPropertyChanged("AETitle");
                }
            }
        }

        public bool IsQueryTarget
        {
            get
            {
                return _IsQueryTarget;
            }
            set
            {
                if (value != _IsQueryTarget)
                {
                    _IsQueryTarget = value;
                    OnPropertyChanged("IsQueryTarget");
                }
            }
        }

        /// <summary>
        /// Backed by _IncludedModalities; the Add/RemoveFromIncludedModalities methods operate on
        /// this same value despite the different names.
        /// </summary>
        public string AcceptedModalities
        {
            get
            {
                return _IncludedModalities;
            }

            set
            {
                if (value != _IncludedModalities)
                {
                    _IncludedModalities = value;
                    OnPropertyChanged("AcceptedModalities");
                }
            }
        }

        public string ExcludedModalities
        {
            get
            {
                return _ExcludedModalities;
            }

            set
            {
                if (value != _ExcludedModalities)
                {
                    _ExcludedModalities = value;
                    OnPropertyChanged("ExcludedModalities");
                }
            }
        }
        #endregion

        #region Object Overrides

        public override string ToString()
        {
            // AE title "STORESCP", host "pacs" and port 104 give "STORESCP@pacs:104".
            return String.Format("{0}@{1}:{2}", this.AETitle, this.Host, this.Port);
        }

        #endregion


        #region Public Methods

        public void AddToIncludedModalities(string modalityToAdd)
        {
            // Null, empty or whitespace-only input throws an ArgumentException whose message is
            // the parameter name.
            if (String.IsNullOrWhiteSpace(modalityToAdd))
            {
                throw new ArgumentException("modalityToAdd");
            }

            modalityToAdd = modalityToAdd.ToUpper();

            // Null is treated as empty and empty segments are dropped, so "CT//MR/" parses to CT
            // and MR; comparison is exact, so an existing lowercase "ct" would not match the
            // upper-cased "CT".
            List<String> modalities = (this.AcceptedModalities ?? String.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();

            if (!modalities.Any(m => m == modalityToAdd))
            {
                modalities.Add(modalityToAdd);

                // Reassigned only when an entry was added, so adding an existing modality raises
                // no notification; adding "us" to "CT/MR" gives "CT/MR/US".
                this.AcceptedModalities = String.Join("/", modalities);
            }
        }
        public void RemoveFromIncludedModalities(string modalityToRemove)
        {
            if (String.IsNullOrWhiteSpace(modalityToRemove))
            {
                throw new ArgumentException("modalityToRemove");
            }

            modalityToRemove = modalityToRemove.ToUpper();

            // List.Remove deletes only the first match, so removing "ct" from "CT/MR/CT" gives
            // "MR/CT".
            List<String> modalities = this.AcceptedModalities.Split('/').ToList<String>();

            modalities.Remove(modalityToRemove);
            
            // Always reassigned, but the setter notifies only if the joined string changed;
            // removing an absent modality from "CT/MR" leaves "CT/MR" and raises nothing.
            this.AcceptedModalities = String.Join("/", modalities);
        }


        public void AddToExcludedModalities(string modalityToAdd)
        {
            if (String.IsNullOrWhiteSpace(modalityToAdd))
            {
                throw new ArgumentException("modalityToAdd");
            }

            modalityToAdd = modalityToAdd.ToUpper();

            // Same parsing and duplicate rule as AddToIncludedModalities, applied to
            // ExcludedModalities.
            List<String> modalities = (this.ExcludedModalities ?? String.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();

            if (!modalities.Any(m => m == modalityToAdd))
            {
                modalities.Add(modalityToAdd);

                this.ExcludedModalities = String.Join("/", modalities);
            }
        }
        public void RemoveFromExcludedModalities(string modalityToRemove)
        {
            if (String.IsNullOrWhiteSpace(modalityToRemove))
            {
                throw new ArgumentException("modalityToRemove");
            }

            modalityToRemove = modalityToRemove.ToUpper();

            // As in RemoveFromIncludedModalities, only the first matching entry is removed, and
            // empty segments are kept.
            List<String> modalities = this.ExcludedModalities.Split('/').ToList<String>();
            modalities.Remove(modalityToRemove);

            this.ExcludedModalities = String.Join("/", modalities);
        }
        #endregion

        private string _Description;

        private string _Host;

        private int _Port;

        private string _AETitle;

        private bool _IsQueryTarget;

        private string _IncludedModalities;

        private string _ExcludedModalities;

        /// <summary>
        /// Assigned from outside this class; notifies only when the new value compares unequal with
        /// != to the stored one.
        /// </summary>
        public ScuStatus LastStatus
        {
            get
            {
                return _LastStatus;
            }
            set
            {
                if (value != _LastStatus)
                {
                    _LastStatus = value;
                    OnPropertyChanged("LastStatus");
                }
            }
        }

        public string LastStatusDescription
        {
            get
            {
                return _LastStatusDescription;
            }
            set
            {
                if (value != _LastStatusDescription)
                {
                    _LastStatusDescription = value;
                    OnPropertyChanged("LastStatusDescription");
                }
            }
        }

        private ScuStatus _LastStatus;

        private string _LastStatusDescription;
    }
}
