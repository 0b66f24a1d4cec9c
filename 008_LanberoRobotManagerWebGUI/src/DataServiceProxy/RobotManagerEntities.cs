using System;
using System.CodeDom.Compiler;
using System.Data.Services.Client;
using System.Reflection;
using System.Xml.Linq;
using Lanbero.Library;
using System.Collections.Generic;
using Lanbero.RobotManager.Server.Manager;
using System.Linq;

namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    public class RobotManagerEntities : DataServiceContext
    {
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<AETitle> _AETitles;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Client> _Clients;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<CoverFormat> _CoverFormats;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Device> _Devices;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<DeviceBin> _DeviceBins;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<MediaSizeType> _MediaSizeTypes;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Medium> _Mediums;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<MediumType> _MediumTypes;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Order> _Orders;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<PortMapping> _PortMappings;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<SopInstance> _SopInstances;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Values> _Values;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<PasswordPrinter> _PasswordPrinter;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<Password> _Password;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<DatabaseVersion> _DatabaseVersion;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DataServiceQuery<PasswordPrintoutLabel> _PasswordPrintoutLabels;

        private void OnContextCreated()
        {
            IgnoreMissingProperties = true;
            WritingEntity += new EventHandler<ReadingWritingEntityEventArgs>(WriteEntityInterceptor);
        }

        private void WriteEntityInterceptor(object sender, ReadingWritingEntityEventArgs e)
        {

            // Select the m:properties element.
            XName xnEntityProperties = XName.Get("properties", e.Data.GetNamespaceOfPrefix("m").NamespaceName);
            XElement entityProperties = null;

            // Check for properties on the entity that are marked not to be serialized.
            foreach (PropertyInfo pi in e.Entity.GetType().GetProperties())
            {
                object[] attrs = pi.GetCustomAttributes(typeof(DoNotSerializeAttribute), false);
                if (attrs.Length > 0)
                {
                    if (entityProperties == null)
                    {
                        // Lazily initialize the XElements since we don't know
                        // if we will always need them.
                        entityProperties = e.Data.Descendants().Where(xe => xe.Name == xnEntityProperties).First();
                    }

                    // Remove the property from the payload.
                    XName xnProperty = XName.Get(pi.Name, e.Data.GetNamespaceOfPrefix("d").NamespaceName);
                    XElement toRemove = entityProperties.Descendants().Where(xe => xe.Name == xnProperty).First();
                    toRemove.Remove();
                }
            }
        }

        public List<LogItem> GetNewLogItems(DateTime timeStamp)
        {
            List<LogItem> result = new List<LogItem>();
            try
            {
                var uri = new Uri(string.Format("GetNewLogItems?timeAsBinary='{0}'", timeStamp.ToBinary()), UriKind.RelativeOrAbsolute);
                var items = this.Execute<String>(uri);
                result = items.FirstOrDefault().DataContractDeserializeString<List<LogItem>>();
            }
            catch (Exception) { }
            return result;
        }

        public String GetValue(String name)
        {
            if (String.IsNullOrEmpty(name))throw new ArgumentNullException("name");
            Values result = (from v in this.Values
                             where v.Name.ToLower() == name.ToLower()
                             select v).ToList().FirstOrDefault();
            if (result == null) return null;
            return result.Value;
        }

        public Boolean TryGetValue(String name, out String value)
        {
            if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Values result = (from v in this.Values
                             where v.Name.ToLower() == name.ToLower()
                             select v).ToList().FirstOrDefault();
            value = result != null ? result.Value : null;
            return (result != null);
        }

        public void SetValue(String name, String value)
        {
            if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            try
            {
                Values result = (from v in this.Values
                                 where v.Name.ToLower() == name.ToLower()
                                 select v).ToList().FirstOrDefault();
                if (result == null)
                    AddToValues(new DataServiceProxy.Values { Name = name, Value = value });
                else if (result.Value != value)
                {
                    result.Value = value;
                    UpdateObject(result);
                }
                RobotManagerClient.SetConnectionStatus(null);
            }
            catch (Exception exc)
            {
                RobotManagerClient.SetConnectionStatus(exc);
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public RobotManagerEntities(Uri serviceRoot) : base(serviceRoot)
        {
            ResolveName = new Func<Type, string>(ResolveNameFromType);
            ResolveType = new Func<string, Type>(ResolveTypeFromName);
            OnContextCreated();
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected Type ResolveTypeFromName(string typeName)
        {
            if (typeName.StartsWith("RobotManagerDataModel", StringComparison.Ordinal))
            {
                return this.GetType().Assembly.GetType(string.Concat("Lanbero.RobotManager.WebGUI.DataServiceProxy", typeName.Substring(21)), false);
            }
            return null;
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected string ResolveNameFromType(Type clientType)
        {
            if (clientType.Namespace.Equals("Lanbero.RobotManager.WebGUI.DataServiceProxy", StringComparison.Ordinal))
            {
                return string.Concat("RobotManagerDataModel.", clientType.Name);
            }
            return null;
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<AETitle> AETitles
        {
            get
            {
                if (_AETitles == null)
                {
                    _AETitles = this.CreateQuery<AETitle>("AETitles");
                }
                return _AETitles;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Client> Clients
        {
            get
            {
                if (_Clients == null)
                {
                    _Clients = this.CreateQuery<Client>("Clients");
                }
                return _Clients;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<CoverFormat> CoverFormats
        {
            get
            {
                if (_CoverFormats == null)
                {
                    _CoverFormats = this.CreateQuery<CoverFormat>("CoverFormats");
                }
                return _CoverFormats;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Device> Devices
        {
            get
            {
                if (_Devices == null)
                {
                    _Devices = this.CreateQuery<Device>("Devices");
                }
                return _Devices;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<DeviceBin> DeviceBins
        {
            get
            {
                if (_DeviceBins == null)
                {
                    _DeviceBins = this.CreateQuery<DeviceBin>("DeviceBins");
                }
                return _DeviceBins;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<MediaSizeType> MediaSizeTypes
        {
            get
            {
                if (_MediaSizeTypes == null)
                {
                    _MediaSizeTypes = this.CreateQuery<MediaSizeType>("MediaSizeTypes");
                }
                return _MediaSizeTypes;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Medium> Mediums
        {
            get
            {
                if (_Mediums == null)
                {
                    _Mediums = this.CreateQuery<Medium>("Mediums");
                }
                return _Mediums;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<MediumType> MediumTypes
        {
            get
            {
                if (_MediumTypes == null)
                {
                    _MediumTypes = this.CreateQuery<MediumType>("MediumTypes");
                }
                return _MediumTypes;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Order> Orders
        {
            get
            {
                if (_Orders == null)
                {
                    _Orders = this.CreateQuery<Order>("Orders");
                }
                return _Orders;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<PortMapping> PortMappings
        {
            get
            {
                if (_PortMappings == null)
                {
                    _PortMappings = this.CreateQuery<PortMapping>("PortMappings");
                }
                return _PortMappings;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<SopInstance> SopInstances
        {
            get
            {
                if (_SopInstances == null)
                {
                    _SopInstances = this.CreateQuery<SopInstance>("SopInstances");
                }
                return _SopInstances;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Values> Values
        {
            get
            {
                if (_Values == null)
                {
                    _Values = this.CreateQuery<Values>("Values");
                }
                return _Values;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<PasswordPrinter> PasswordPrinter
        {
            get
            {
                if (_PasswordPrinter == null)
                {
                    _PasswordPrinter = this.CreateQuery<PasswordPrinter>("PasswordPrinter");
                }
                return _PasswordPrinter;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<Password> Password
        {
            get
            {
                if (_Password == null)
                {
                    _Password = this.CreateQuery<Password>("Password");
                }
                return _Password;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<DatabaseVersion> DatabaseVersion
        {
            get
            {
                if (_DatabaseVersion == null)
                {
                    _DatabaseVersion = this.CreateQuery<DatabaseVersion>("DatabaseVersion");
                }
                return _DatabaseVersion;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public DataServiceQuery<PasswordPrintoutLabel> PasswordPrintoutLabels
        {
            get
            {
                if (_PasswordPrintoutLabels == null)
                {
                    _PasswordPrintoutLabels = this.CreateQuery<PasswordPrintoutLabel>("PasswordPrintoutLabels");
                }
                return _PasswordPrintoutLabels;
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToAETitles(AETitle aETitle)
        {
            AddObject("AETitles", aETitle);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToClients(Client client)
        {
            AddObject("Clients", client);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToCoverFormats(CoverFormat coverFormat)
        {
            AddObject("CoverFormats", coverFormat);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToDevices(Device device)
        {
            AddObject("Devices", device);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToDeviceBins(DeviceBin deviceBin)
        {
            AddObject("DeviceBins", deviceBin);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToMediaSizeTypes(MediaSizeType mediaSizeType)
        {
            AddObject("MediaSizeTypes", mediaSizeType);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToMediums(Medium medium)
        {
            AddObject("Mediums", medium);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToMediumTypes(MediumType mediumType)
        {
            AddObject("MediumTypes", mediumType);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToOrders(Order order)
        {
            AddObject("Orders", order);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToPortMappings(PortMapping portMapping)
        {
            AddObject("PortMappings", portMapping);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToSopInstances(SopInstance sopInstance)
        {
            AddObject("SopInstances", sopInstance);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToValues(Values values)
        {
            AddObject("Values", values);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToPasswordPrinter(PasswordPrinter passwordPrinter)
        {
            AddObject("PasswordPrinter", passwordPrinter);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToPassword(Password password)
        {
            AddObject("Password", password);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToDatabaseVersion(DatabaseVersion databaseVersion)
        {
            AddObject("DatabaseVersion", databaseVersion);
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public void AddToPasswordPrintoutLabels(PasswordPrintoutLabel passwordPrintoutLabel)
        {
            AddObject("PasswordPrintoutLabels", passwordPrintoutLabel);
        }
    }
}
