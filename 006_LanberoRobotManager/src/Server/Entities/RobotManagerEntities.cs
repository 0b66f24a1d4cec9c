using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace Lanbero.RobotManager.Server.Entities
{
	public class RobotManagerEntities : ObjectContext
	{
		public static String EntityContainerName = "RobotManagerEntitiesCE40";

		private object _syncRoot = new object();

		public RobotManagerEntities() : base("name=RobotManagerEntities", "RobotManagerEntities") 
		{
			this.OnContextCreated();
		}

		/// <summary>
		/// Initialize a new RobotManagerEntities object.
		/// </summary>
		public RobotManagerEntities(string connectionString) : base(connectionString, "RobotManagerEntities") 
		{
			this.OnContextCreated();
		}
		/// <summary>
		/// Initialize a new RobotManagerEntities object.
		/// </summary>
		public RobotManagerEntities(EntityConnection connection) : base(connection, "RobotManagerEntities") 
		{
			this.OnContextCreated();
		}

		#region ObjectSet Properties
		/// <summary>
		/// There are no comments for AETitles in the schema.
		/// </summary>
		public ObjectSet<AETitle> AETitles
		{
			get
			{
				if ((this._AETitles == null))
				{
					this._AETitles = base.CreateObjectSet<AETitle>("AETitles");
				}
				return this._AETitles;
			}
		}
		private ObjectSet<AETitle> _AETitles;

		/// <summary>
		/// There are no comments for Clients in the schema.
		/// </summary>
		public ObjectSet<Client> Clients
		{
			get
			{
				if ((this._Clients == null))
				{
					this._Clients = base.CreateObjectSet<Client>("Clients");
				}
				return this._Clients;
			}
		}
		private ObjectSet<Client> _Clients;

		/// <summary>
		/// There are no comments for CoverFormats in the schema.
		/// </summary>
		public ObjectSet<CoverFormat> CoverFormats
		{
			get
			{
				if ((this._CoverFormats == null))
				{
					this._CoverFormats = base.CreateObjectSet<CoverFormat>("CoverFormats");
				}
				return this._CoverFormats;
			}
		}
		private ObjectSet<CoverFormat> _CoverFormats;

		/// <summary>
		/// There are no comments for Devices in the schema.
		/// </summary>
		public ObjectSet<Device> Devices
		{
			get
			{
				if ((this._Devices == null))
				{
					this._Devices = base.CreateObjectSet<Device>("Devices");
				}
				return this._Devices;
			}
		}
		private ObjectSet<Device> _Devices;

		/// <summary>
		/// There are no comments for DeviceBins in the schema.
		/// </summary>
		public ObjectSet<DeviceBin> DeviceBins
		{
			get
			{
				if ((this._DeviceBins == null))
				{
					this._DeviceBins = base.CreateObjectSet<DeviceBin>("DeviceBins");
				}
				return this._DeviceBins;
			}
		}
		private ObjectSet<DeviceBin> _DeviceBins;

		/// <summary>
		/// There are no comments for MediaSizeTypes in the schema.
		/// </summary>
		public ObjectSet<MediaSizeType> MediaSizeTypes
		{
			get
			{
				if ((this._MediaSizeTypes == null))
				{
					this._MediaSizeTypes = base.CreateObjectSet<MediaSizeType>("MediaSizeTypes");
				}
				return this._MediaSizeTypes;
			}
		}
        private ObjectSet<MediaSizeType> _MediaSizeTypes;

        /// <summary>
        /// There are no comments for Mediums in the schema.
        /// </summary>
        public ObjectSet<Medium> Mediums
		{
			get
			{
				if ((this._Mediums == null))
				{
					this._Mediums = base.CreateObjectSet<Medium>("Mediums");
				}
				return this._Mediums;
			}
		}
		private ObjectSet<Medium> _Mediums;

		/// <summary>
		/// There are no comments for MediumTypes in the schema.
		/// </summary>
		public ObjectSet<MediumType> MediumTypes
		{
			get
			{
				if ((this._MediumTypes == null))
				{
					this._MediumTypes = base.CreateObjectSet<MediumType>("MediumTypes");
				}
				return this._MediumTypes;
			}
		}
		private ObjectSet<MediumType> _MediumTypes;

		/// <summary>
		/// There are no comments for Orders in the schema.
		/// </summary>
		public ObjectSet<Order> Orders
		{
			get
			{
				if ((this._Orders == null))
				{
					this._Orders = base.CreateObjectSet<Order>("Orders");
				}
				return this._Orders;
			}
		}
		private ObjectSet<Order> _Orders;

		/// <summary>
		/// There are no comments for PortMappings in the schema.
		/// </summary>
		public ObjectSet<PortMapping> PortMappings
		{
			get
			{
				if ((this._PortMappings == null))
				{
					this._PortMappings = base.CreateObjectSet<PortMapping>("PortMappings");
				}
				return this._PortMappings;
			}
		}
		private ObjectSet<PortMapping> _PortMappings;

		/// <summary>
		/// There are no comments for SopInstances in the schema.
		/// </summary>
		public ObjectSet<SopInstance> SopInstances
		{
			get
			{
				if ((this._SopInstances == null))
				{
					this._SopInstances = base.CreateObjectSet<SopInstance>("SopInstances");
				}
				return this._SopInstances;
			}
		}
		private ObjectSet<SopInstance> _SopInstances;

		/// <summary>
		/// There are no comments for Values in the schema.
		/// </summary>
		public ObjectSet<Values> Values
		{
			get
			{
				if ((this._Values == null))
				{
					this._Values = base.CreateObjectSet<Values>("Values");
				}
				return this._Values;
			}
		}
		private ObjectSet<Values> _Values;

        /// <summary>
        /// There are no comments for PasswordPrinter in the schema.
        /// </summary>
        public ObjectSet<PasswordPrinter> PasswordPrinter
        {
            get
            {
                if ((this._PasswordPrinter == null))
                {
                    this._PasswordPrinter = base.CreateObjectSet<PasswordPrinter>("PasswordPrinter");
                }
                return this._PasswordPrinter;
            }
        }
        private ObjectSet<PasswordPrinter> _PasswordPrinter;

        /// <summary>
        /// There are no comments for Password in the schema.
        /// </summary>
        public ObjectSet<Password> Password
        {
            get
            {
                if ((this._Password == null))
                {
                    this._Password = base.CreateObjectSet<Password>("Password");
                }
                return this._Password;
            }
        }
        private ObjectSet<Password> _Password;

        /// <summary>
        /// There are no comments for DatabaseVersion in the schema.
        /// </summary>
        public ObjectSet<DatabaseVersion> DatabaseVersion
        {
            get
            {
                if ((this._DatabaseVersion == null))
                {
                    this._DatabaseVersion = base.CreateObjectSet<DatabaseVersion>("DatabaseVersion");
                }
                return this._DatabaseVersion;
            }
        }
        private ObjectSet<DatabaseVersion> _DatabaseVersion;

        /// <summary>
        /// There are no comments for PasswordPrintoutLabel in the schema.
        /// </summary>
        public ObjectSet<PasswordPrintoutLabel> PasswordPrintoutLabels
        {
            get
            {
                if ((this._PasswordPrintoutLabels == null))
                {
                    this._PasswordPrintoutLabels = base.CreateObjectSet<PasswordPrintoutLabel>("PasswordPrintoutLabels");
                }
                return this._PasswordPrintoutLabels;
            }
        }
        private ObjectSet<PasswordPrintoutLabel> _PasswordPrintoutLabels;
        #endregion

        #region AddTo Methods
        /// <summary>
        /// Deprecated Method for adding a new object to the AETitles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAETitles(AETitle aETitle)
		{
			base.AddObject("AETitles", aETitle);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the Clients EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToClients(Client client)
		{
			base.AddObject("Clients", client);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the CoverFormats EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToCoverFormats(CoverFormat coverFormat)
		{
			base.AddObject("CoverFormats", coverFormat);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the Devices EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToDevices(Device device)
		{
			base.AddObject("Devices", device);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the DeviceBins EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToDeviceBins(DeviceBin deviceBin)
		{
			base.AddObject("DeviceBins", deviceBin);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the MediaSizeTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToMediaSizeTypes(MediaSizeType mediaSizeType)
		{
			base.AddObject("MediaSizeTypes", mediaSizeType);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the Mediums EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToMediums(Medium medium)
		{
			base.AddObject("Mediums", medium);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the MediumTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToMediumTypes(MediumType mediumType)
		{
			base.AddObject("MediumTypes", mediumType);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the Orders EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToOrders(Order order)
		{
			base.AddObject("Orders", order);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the PortMappings EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToPortMappings(PortMapping portMapping)
		{
			base.AddObject("PortMappings", portMapping);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the SopInstances EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToSopInstances(SopInstance sopInstance)
		{
			base.AddObject("SopInstances", sopInstance);
		}

		/// <summary>
		/// Deprecated Method for adding a new object to the Values EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
		/// </summary>
		public void AddToValues(Values values)
		{
			base.AddObject("Values", values);
		}

        /// <summary>
        /// Deprecated Method for adding a new object to the PasswordPrinter EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPasswordPrinter(PasswordPrinter passwordPrinter)
        {
            base.AddObject("PasswordPrinter", passwordPrinter);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Password EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPassword(Password password)
        {
            base.AddObject("Password", password);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the DatabaseVersion EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDatabaseVersion(DatabaseVersion databaseVersion)
        {
            base.AddObject("DatabaseVersion", databaseVersion);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the PasswordPrintoutLabels EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPasswordPrintoutLabels(PasswordPrintoutLabel passwordPrintoutLabel)
        {
            base.AddObject("PasswordPrintoutLabels", passwordPrintoutLabel);
        }
        #endregion

        private void UpdateCoverFormatRecords(string templateDirectory)
        {
            if (!Directory.Exists(templateDirectory))
                return;

            using (var entities = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                var labelPathsInDb = entities.CoverFormats.Select(l => l.LabelFilePath.ToLower());

                var filesNotInDb = Directory.EnumerateFiles(templateDirectory, "*.lb4").Where(l => !labelPathsInDb.Contains(l.ToLower()));

                foreach (var filePath in filesNotInDb)
                {
                    var coverFormat = new CoverFormat();
                    coverFormat.FileExists = true;
                    coverFormat.CreatedDate = DateTime.Now;
                    coverFormat.LastModifiedDate = DateTime.Now;
                    coverFormat.LabelFilePath = filePath;
                    coverFormat.Description = Path.GetFileName(filePath);

                    entities.AddToCoverFormats(coverFormat);
                }

                entities.CoverFormats.ToList().ForEach(l => { l.FileExists = File.Exists(l.LabelFilePath); });
                entities.SaveChanges();

                var duplicateGroups = entities.CoverFormats.GroupBy(l => l.LabelFilePath.ToLower()).Where(group => group.Count() > 1);

                foreach (var duplicateGroup in duplicateGroups)
                {
                    var formatsToDelete = duplicateGroup.
                        Where(l => !l.Orders.Any()).
                        Where(l => !l.Clients.Any()).
                        Where(l => !l.BackupMediumClients.Any()).
                        Where(l => !l.PatientMediumAETitles.Any()).
                        Where(l => !l.CollectionMediumAETitles.Any());

                    var atLeastOneRemains = duplicateGroup.Count() > formatsToDelete.Count();

                    foreach (var format in formatsToDelete)
                    {
                        if (!atLeastOneRemains)
                        {
                            atLeastOneRemains = true;
                            continue;
                        }

                        try 
                        {
                            format.FileExists = false;
                            entities.SaveChanges();
                            entities.DeleteObject(format);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    entities.SaveChanges();
                }

                // If a file doesn't exist, we should try to delete it.

                var formatsWithFilesThatDoNotExist = 
                    entities.CoverFormats.
                        Where(l => !l.FileExists).
                        Where(l => !l.Orders.Any()).
                        Where(l => !l.Clients.Any()).
                        Where(l => !l.BackupMediumClients.Any()).
                        Where(l => !l.PatientMediumAETitles.Any()).
                        Where(l => !l.CollectionMediumAETitles.Any());

                foreach (var format in formatsWithFilesThatDoNotExist)
                {
                    format.FileExists = false;
                }

                foreach (var format in formatsWithFilesThatDoNotExist)
                {
                    entities.DeleteObject(format);
                }

                entities.SaveChanges();
            }
        }

        private void UpdatePasswordPrintoutRecords(string templateDirectory)
        {
            if (!Directory.Exists(templateDirectory))
                return;

            using (var entities = new RobotManagerEntities(RobotManagerServer.EntityConnectionString))
            {
                var labelPathsInDb = entities.PasswordPrintoutLabels.Select(l => l.LabelFilePath.ToLower());

                var filesNotInDb = Directory.EnumerateFiles(templateDirectory, "*.hpp").Where(l => !labelPathsInDb.Contains(l.ToLower()));

                foreach (var filePath in filesNotInDb)
                {
                    var passwordPrintoutLabel = new PasswordPrintoutLabel();
                    passwordPrintoutLabel.FileExists = true;
                    passwordPrintoutLabel.CreatedDate = DateTime.Now;
                    passwordPrintoutLabel.LastModifiedDate = DateTime.Now;
                    passwordPrintoutLabel.LabelFilePath = filePath;
                    passwordPrintoutLabel.Description = Path.GetFileName(filePath);

                    entities.AddToPasswordPrintoutLabels(passwordPrintoutLabel);
                }

                entities.PasswordPrintoutLabels.ToList().ForEach(l => { l.FileExists = File.Exists(l.LabelFilePath); });
                entities.SaveChanges();

                var duplicateGroups = entities.PasswordPrintoutLabels.GroupBy(l => l.LabelFilePath.ToLower()).Where(group => group.Count() > 1);

                foreach (var duplicateGroup in duplicateGroups)
                {
                    var formatsToDelete = duplicateGroup.
                        Where(l => !l.Orders.Any()).
                        Where(l => !l.Clients.Any()).
                        Where(l => !l.BackupMediumClients.Any()).
                        Where(l => !l.PatientMediumAETitles.Any()).
                        Where(l => !l.CollectionMediumAETitles.Any());

                    var atLeastOneRemains = duplicateGroup.Count() > formatsToDelete.Count();

                    foreach (var format in formatsToDelete)
                    {
                        if (!atLeastOneRemains)
                        {
                            atLeastOneRemains = true;
                            continue;
                        }

                        try
                        {
                            format.FileExists = false;
                            entities.SaveChanges();
                            entities.DeleteObject(format);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    entities.SaveChanges();
                }

                // If a file doesn't exist, we should try to delete it.

                var formatsWithFilesThatDoNotExist =
                    entities.PasswordPrintoutLabels.
                        Where(l => !l.FileExists).
                        Where(l => !l.Orders.Any()).
                        Where(l => !l.Clients.Any()).
                        Where(l => !l.BackupMediumClients.Any()).
                        Where(l => !l.PatientMediumAETitles.Any()).
                        Where(l => !l.CollectionMediumAETitles.Any());

                foreach (var format in formatsWithFilesThatDoNotExist)
                {
                    format.FileExists = false;
                }

                foreach (var format in formatsWithFilesThatDoNotExist)
                {
                    entities.DeleteObject(format);
                }

                entities.SaveChanges();
            }
        }

        public IQueryable<CoverFormat> GetUpdatedCoverFormats()
		{
		    lock (SyncRoot)
		    {
                try
                {
                    var labelTemplateFolderValue = this.Values.FirstOrDefault(v => v.Name.ToLower() == ("LabelTemplateFolder").ToLower());

                    UpdateCoverFormatRecords(labelTemplateFolderValue.Value);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while updating CoverFormats.", ex);
                }

                return CoverFormats.Where(c => c.FileExists);
		    }
		}

        public IQueryable<PasswordPrintoutLabel> GetUpdatedPasswordPrintoutLabels()
        {
            lock (SyncRoot)
            {
                try
                {
                    var passwordPrintoutfolderValue = this.Values.FirstOrDefault(v => v.Name.ToLower() == ("PasswordPrintoutTemplateFolder").ToLower());

                    UpdatePasswordPrintoutRecords(passwordPrintoutfolderValue.Value);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while updating PasswordPrintoutLabels.", ex);
                }

                return PasswordPrintoutLabels.Where(c => c.FileExists);
            }
        }

        public string GetValue(string valueName, string defaultValue)
		{
			var value = Values.FirstOrDefault(v => v.Name.ToLower() == valueName.ToLower());

			if (value != null)
			{
				return value.Value;
			}

			return defaultValue;
		}

		public bool GetValue(string valueName, bool defaultValue)
		{
			return GetValue(valueName, defaultValue ? "1" : "0") != "0";
		}

		public int GetValue(string valueName, int defaultValue)
		{
			int value;

			if (Int32.TryParse(GetValue(valueName, defaultValue.ToString()), out value))
			{
				return value;
			}
			else
			{
				return defaultValue;
			}
		}

		public void SetValue(string valueName, string value)
		{
			var values = Values.FirstOrDefault(v => v.Name.ToLower() == valueName.ToLower());

			if (values != null)
			{
				values.Value = value;
				values.LastModifiedDate = DateTime.Now;
			}
			else
			{
				AddToValues(new Values { Name = valueName, Value = value });
			}
		}

		public void SetValue(string valueName, bool value)
		{
			SetValue(valueName, value ? "1" : "0");
		}

		public void SetValue(string valueName, int value)
		{
			SetValue(valueName, value.ToString());
		}

        private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(RobotManagerEntities));

        public object SyncRoot { get { return _syncRoot; } }

        private void OnContextCreated() {
            this.SavingChanges += new EventHandler(BeforeSavingChanges);
        }

        private static void BeforeSavingChanges(object sender, EventArgs e)
        {
            //Ensure that the "LastModifiedDate" property is always set before any Added/Modified entity is saved

            var objectContext = (ObjectContext)sender;
            var stateManager = objectContext.ObjectStateManager;

            IEnumerable<ObjectStateEntry> entities = stateManager.GetObjectStateEntries(EntityState.Added | EntityState.Modified);

            foreach (var entity in entities)
            {
                var objectEntity = entity.Entity;

                var entityWithModifiedDate = objectEntity as ISupportsLastModifiedDate;

                if (entityWithModifiedDate != null)
                {
                    entityWithModifiedDate.LastModifiedDate = DateTime.Now;
                }
                else
                {
                    var entityWithNullableModifiedDate = objectEntity as ISupportsNullableLastModifiedDate;

                    if (entityWithNullableModifiedDate != null)
                    {
                        entityWithNullableModifiedDate.LastModifiedDate = DateTime.Now;
                    }
                }

                var validatable = objectEntity as IValidatable;

                if (validatable != null)
                {
                    validatable.Validate();
                }
            }
        }
    }
}
