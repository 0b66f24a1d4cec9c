namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;
    using System.CodeDom.Compiler;

    #region 実体

    /// <summary>
    /// There are no comments for Order in the schema.
    /// </summary>
    /// <KeyProperties>
    /// OrderId
    /// </KeyProperties>
    [EntitySetAttribute("Orders")]
    [DataServiceKeyAttribute("OrderId")]
    public class Order : INotifyPropertyChanged
    {
        #region プロパティ

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _OrderId;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Nullable<System.DateTime> _LastDataReceivedAt;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _StateOrd;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _AETile;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _PriorityOrd = 1;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _PatientName;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private long _TotalDataSize;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _TimeoutInSecs;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private bool _UseLargerMedium;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Password;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Identifier = "0";
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _CurrentOperationOrd;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _LastModifiedDate;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private bool _IsEncrypted;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ReceivedDataDirectory;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _MediaImageDirectory;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _DetailInfos = "-";
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private bool _DoVerify;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _TotalSopCount;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _PatientId;
    
        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Client _Client;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private MediumType _MediumType;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private MediaSizeType _MediaSizeType;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private CoverFormat _CoverFormat;

        /// <summary>
        /// There are no comments for  in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private PasswordPrintoutLabel _PasswordPrintoutLabel;


        #endregion

        #region ナビゲーション プロパティ

        /// <summary>
        /// There are no comments for Mediums in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<Medium> _Mediums = new DataServiceCollection<Medium>(null, TrackingMode.None);
    
        /// <summary>
        /// There are no comments for SopInstances in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<SopInstance> _SopInstances = new DataServiceCollection<SopInstance>(null, TrackingMode.None);

        #endregion

        #region 状態確認

        public bool HasState(Lanbero.RobotManager.Server.Entities.OrderState state)
        {
            return StateOrd == (int)state;
        }

        public bool IsInOperation(Lanbero.RobotManager.Server.Entities.Operation operation)
        {
            return CurrentOperationOrd == (int)operation;
        }

        /// <summary>
        /// Toggling "pausing" by pausing button 
        /// is allowable when "paused" or "in progress"
        /// </summary>
        public bool CanTogglePausedState
        {
            get
            {
                return HasState(Server.Entities.OrderState.Paused) || 
                    (HasState(Server.Entities.OrderState.InProgress) && (CurrentOperationOrd < (int)Lanbero.RobotManager.Server.Entities.Operation.Abortable));
            }
        }

        /// <summary>
        /// State can be switched to "ready to start" 
        /// after a certain operation such as "publishing and burning"
        /// </summary>
        public bool CanRetry
        {
            get
            {
                return (CurrentOperationOrd >= (int)Lanbero.RobotManager.Server.Entities.Operation.CollectingData) && 
                    (HasState(Server.Entities.OrderState.Failed) || HasState(Server.Entities.OrderState.FailedPartially)) && 
                    (CurrentOperationOrd != (int)Server.Entities.Operation.ProcessingByBurnDevice);
            }
        }

        /// <summary>
        /// Abort is allowable when in progress, failed or pausing,
        /// unless an "abortable" operation is executed.
        /// </summary>
        public bool CanAbort
        {
            get
            {
               return ( HasState(Server.Entities.OrderState.InProgress) || 
                    HasState(Server.Entities.OrderState.Failed) || 
                    HasState(Server.Entities.OrderState.FailedPartially) ||
                    HasState(Server.Entities.OrderState.Paused) || HasState(Server.Entities.OrderState.Pausing) ) &&
                  !IsInOperation(Lanbero.RobotManager.Server.Entities.Operation.Abortable);
            }
        }

        /// <summary>
        /// The orders the order list polls as running: those below "successfully completed", and those
        /// up to "failed partially" (completed, replayed, retried, failed) changed in the last ten minutes.
        /// </summary>
        public static readonly System.Linq.Expressions.Expression<Func<Order, bool>> IsRunningOrder = o =>
            o.StateOrd < (int)Server.Entities.OrderState.SuccessfullyCompleted ||
            o.StateOrd <= (int)Server.Entities.OrderState.FailedPartially && o.LastModifiedDate > DateTime.Now.AddMinutes(-10);

        public bool CanJumpOver
        {
            get
            {
                return
                    HasState(Server.Entities.OrderState.InProgress) &&
                    IsInOperation(Server.Entities.Operation.ReadyToBurn);
            }
        }

        #endregion

        #region ファクトリ メソッド

        /// <summary>
        /// Create a new Order object.
        /// </summary>
        /// <param name="orderId">Initial value of the OrderId property.</param>
        /// <param name="stateOrd">Initial value of the StateOrd property.</param>
        /// <param name="aETile">Initial value of the AETile property.</param>
        /// <param name="totalDataSize">Initial value of the TotalDataSize property.</param>
        /// <param name="timeoutInSecs">Initial value of the TimeoutInSecs property.</param>
        /// <param name="currentOperationOrd">Initial value of the CurrentOperationOrd property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="lastModifiedDate">Initial value of the LastModifiedDate property.</param>
        /// <param name="isEncrypted">Initial value of the IsEncrypted property.</param>
        /// <param name="doVerify">Initial value of the DoVerify property.</param>
        /// <param name="totalSopCount">Initial value of the TotalSopCount property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static Order CreateOrder(int orderId, int stateOrd, string aETile, long totalDataSize, int timeoutInSecs, int currentOperationOrd, global::System.DateTime createdDate, global::System.DateTime lastModifiedDate, bool isEncrypted, bool doVerify, int totalSopCount)
        {
            return new Order() { OrderId = orderId, StateOrd = stateOrd, AETile = aETile, TotalDataSize = totalDataSize, TimeoutInSecs = timeoutInSecs, CurrentOperationOrd = currentOperationOrd, CreatedDate = createdDate, LastModifiedDate = lastModifiedDate, IsEncrypted = isEncrypted, DoVerify = doVerify, TotalSopCount = totalSopCount };
        }
        #endregion
        #region プロパティ

        /// <summary>
        /// There are no comments for Property OrderId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int OrderId
        {
            get
            {
                return this._OrderId;
            }
            set
            {
                this._OrderId = value;
                this.OnPropertyChanged("OrderId");
            }
        }
    
        /// <summary>
        /// There are no comments for Property LastDataReceivedAt in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<System.DateTime> LastDataReceivedAt
        {
            get
            {
                return this._LastDataReceivedAt;
            }
            set
            {
                this._LastDataReceivedAt = value;
                this.OnPropertyChanged("LastDataReceivedAt");
            }
        }
    
        /// <summary>
        /// There are no comments for Property StateOrd in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int StateOrd
        {
            get
            {
                return this._StateOrd;
            }
            set
            {
                this._StateOrd = value;
                this.OnPropertyChanged("StateOrd");
            }
        }
    
        /// <summary>
        /// There are no comments for Property AETile in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string AETile
        {
            get
            {
                return this._AETile;
            }
            set
            {
                this._AETile = value;
                this.OnPropertyChanged("AETile");
            }
        }
    
        /// <summary>
        /// There are no comments for Property PriorityOrd in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int PriorityOrd
        {
            get
            {
                return this._PriorityOrd;
            }
            set
            {
                this._PriorityOrd = value;
                this.OnPropertyChanged("PriorityOrd");
            }
        }
    
        /// <summary>
        /// There are no comments for Property PatientName in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string PatientName
        {
            get
            {
                return this._PatientName;
            }
            set
            {
                this._PatientName = value;
                this.OnPropertyChanged("PatientName");
            }
        }
    
        /// <summary>
        /// There are no comments for Property TotalDataSize in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public long TotalDataSize
        {
            get
            {
                return this._TotalDataSize;
            }
            set
            {
                this._TotalDataSize = value;
                this.OnPropertyChanged("TotalDataSize");
            }
        }
    
        /// <summary>
        /// There are no comments for Property TimeoutInSecs in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int TimeoutInSecs
        {
            get
            {
                return this._TimeoutInSecs;
            }
            set
            {
                this._TimeoutInSecs = value;
                this.OnPropertyChanged("TimeoutInSecs");
            }
        }
    
        /// <summary>
        /// There are no comments for Property UseLargerMedium in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public bool UseLargerMedium
        {
            get
            {
                return this._UseLargerMedium;
            }
            set
            {
                this._UseLargerMedium = value;
                this.OnPropertyChanged("UseLargerMedium");
            }
        }
    
        /// <summary>
        /// There are no comments for Property Password in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Password
        {
            get
            {
                return this._Password;
            }
            set
            {
                this._Password = value;
                this.OnPropertyChanged("Password");
            }
        }
    
        /// <summary>
        /// There are no comments for Property Identifier in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Identifier
        {
            get
            {
                return this._Identifier;
            }
            set
            {
                this._Identifier = value;
                this.OnPropertyChanged("Identifier");
            }
        }
    
        /// <summary>
        /// There are no comments for Property CurrentOperationOrd in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int CurrentOperationOrd
        {
            get
            {
                return this._CurrentOperationOrd;
            }
            set
            {
                this._CurrentOperationOrd = value;
                this.OnPropertyChanged("CurrentOperationOrd");
            }
        }
    
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
                this.OnPropertyChanged("CreatedDate");
            }
        }
    
        /// <summary>
        /// There are no comments for Property LastModifiedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime LastModifiedDate
        {
            get
            {
                return this._LastModifiedDate;
            }
            set
            {
                this._LastModifiedDate = value;
                this.OnPropertyChanged("LastModifiedDate");
            }
        }
    
        /// <summary>
        /// There are no comments for Property IsEncrypted in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public bool IsEncrypted
        {
            get
            {
                return this._IsEncrypted;
            }
            set
            {
                this._IsEncrypted = value;
                this.OnPropertyChanged("IsEncrypted");
            }
        }
    
        /// <summary>
        /// There are no comments for Property ReceivedDataDirectory in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ReceivedDataDirectory
        {
            get
            {
                return this._ReceivedDataDirectory;
            }
            set
            {
                this._ReceivedDataDirectory = value;
                this.OnPropertyChanged("ReceivedDataDirectory");
            }
        }
    
        /// <summary>
        /// There are no comments for Property MediaImageDirectory in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string MediaImageDirectory
        {
            get
            {
                return this._MediaImageDirectory;
            }
            set
            {
                this._MediaImageDirectory = value;
                this.OnPropertyChanged("MediaImageDirectory");
            }
        }
    
        /// <summary>
        /// There are no comments for Property DetailInfos in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string DetailInfos
        {
            get
            {
                return this._DetailInfos;
            }
            set
            {
                this._DetailInfos = value;
                this.OnPropertyChanged("DetailInfos");
            }
        }
    
        /// <summary>
        /// There are no comments for Property DoVerify in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public bool DoVerify
        {
            get
            {
                return this._DoVerify;
            }
            set
            {
                this._DoVerify = value;
                this.OnPropertyChanged("DoVerify");
            }
        }
    
        /// <summary>
        /// There are no comments for Property TotalSopCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int TotalSopCount
        {
            get
            {
                return this._TotalSopCount;
            }
            set
            {
                this._TotalSopCount = value;
                this.OnPropertyChanged("TotalSopCount");
            }
        }
    
        /// <summary>
        /// There are no comments for Property PatientId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string PatientId
        {
            get
            {
                return this._PatientId;
            }
            set
            {
                this._PatientId = value;
                this.OnPropertyChanged("PatientId");
            }
        }
    
        /// <summary>
        /// There are no comments for Property Client in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Client Client
        {
            get
            {
                return this._Client;
            }
            set
            {
                this._Client = value;
                this.OnPropertyChanged("Client");
            }
        }
    
        /// <summary>
        /// There are no comments for Property Mediums in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<Medium> Mediums
        {
            get
            {
                return this._Mediums;
            }
            set
            {
                this._Mediums = value;
                this.OnPropertyChanged("Mediums");
            }
        }

        /// <summary>
        /// There are no comments for Property MediumType in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public MediumType MediumType
        {
            get
            {
                return this._MediumType;
            }
            set
            {
                this._MediumType = value;
                this.OnPropertyChanged("MediumType");
            }
        }
        /// <summary>
        /// There are no comments for Property SopInstances in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<SopInstance> SopInstances
        {
            get
            {
                return this._SopInstances;
            }
            set
            {
                this._SopInstances = value;
                this.OnPropertyChanged("SopInstances");
            }
        }

        /// <summary>
        /// There are no comments for Property MediaSizeType in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public MediaSizeType MediaSizeType
        {
            get
            {
                return this._MediaSizeType;
            }
            set
            {
                this._MediaSizeType = value;
                this.OnPropertyChanged("MediaSizeType");
            }
        }


        /// <summary>
        /// There are no comments for Property CoverFormat in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public CoverFormat CoverFormat
        {
            get
            {
                return this._CoverFormat;
            }
            set
            {
                this._CoverFormat = value;
                this.OnPropertyChanged("CoverFormat");
            }
        }

        /// <summary>
        /// There are no comments for Property PasswordPrintoutLabel in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public PasswordPrintoutLabel PasswordPrintoutLabel
        {
            get
            {
                return this._PasswordPrintoutLabel;
            }
            set
            {
                this._PasswordPrintoutLabel = value;
                this.OnPropertyChanged("PasswordPrintoutLabel");
            }
        }

        #endregion

        #region PropertyChanged サポート

        /// <summary>
        /// プロパティ変更イベント
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;    

        /// <summary>
        /// プロパティ変更を通知する
        /// </summary>
        /// <param name="property">変更されたプロパティの名前</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion
    }

    #endregion
}
