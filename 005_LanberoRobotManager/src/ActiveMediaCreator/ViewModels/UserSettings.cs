/*
 * Plain data-contract shapes that hold user settings for the DataContractSerializer.
 * ConfigurationViewModel copies its state into them before saving and back out after loading.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// A flattened copy of a StationViewModel's persisted fields, with Port kept as a plain int.
    /// </summary>
    [DataContract]
    public class Station
    {
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Host { get; set; }
        [DataMember]
        public int Port { get; set; }
        [DataMember]
        public string AETitle { get; set; }
        [DataMember]
        public bool IsQueryTarget { get; set; }
        [DataMember]
        public string AcceptedModalities { get; set; }
    }

    [DataContract]
    public class UserSettings
    {
        private List<Station> _Stations;
        private List<string> _ReferringPhysicianNames;

        /// <summary>
        /// Get-only collection that the serializer fills through the getter. Its lazy creation is
        /// needed because deserialization skips constructors, so _Stations starts out null.
        /// </summary>
        [DataMember]
        public List<Station> Stations
        { 
            get
            {
                if (_Stations == null)
                {
                    _Stations = new List<Station>();
                }
                return _Stations;
            }
        }

        [DataMember]
        public StudyDateFilter StudyDateFilter;

        [DataMember]
        public QueryResultSortMode QueryResultSortMode;

        /// <summary>
        /// Lazily created for the same reason as Stations.
        /// </summary>
        [DataMember]
        public List<string> ReferringPhysicianNames
        {
            get
            {
                if (_ReferringPhysicianNames == null)
                {
                    _ReferringPhysicianNames = new List<string>();
                }
                return _ReferringPhysicianNames;
            }
        }

        [DataMember]
        public string LocalAETitle;

        [DataMember]
        public string RobotManagerAETitle;

        [DataMember]
        public string LanguageSelection;

        [DataMember]
        public string ModuleKeyText;

        /// <summary>
        /// Field initializers do not run on deserialization, so a file without this element loads
        /// it as null and not Latin-1.
        /// </summary>
        [DataMember]
        public string FallBackCharset = "ISO-8859-1"; // Latin-1
    }
}
