/*
 * Derives license state from a hardware dongle and a module key, read through functions of a
 * native Dongle.dll loaded from beside the executing assembly. RefreshDongleData stores the
 * dongle's key text, 32 license bits and two IDs. EvaluateModuleKey accepts a module key only when
 * its IDs and application bit match, and returns its 48 module bits. The public checks combine an
 * application bit from the dongle with the Version3 module bit, and otherwise fall back to a
 * 90-minute demo window. A timer, started by StartPollingStatus, ends that window and raises
 * LicenseChanged, while dongle and module reads lock on the instance with a 50 ms wait.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Reflection;

namespace Lanbero.RobotManager.Server.Licensing
{
    public class DongleLicense : ILicense, IDongleLicense
    {
        private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(DongleLicense));

        /// <summary>
        /// Means no key: both key texts start with it, checks treat it as unlicensed, and a dongle
        /// read that leaves it unchanged counts as no dongle present.
        /// </summary>
        public const string EmptyKey = "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

        /// <summary>
        /// Starts at DateTime.MinValue, so the first refresh always reads the dongle.
        /// </summary>
        private DateTime LastDongleUpdate { get; set; }
        private DateTime LastModuleKeyUpdate { get; set; }
        /// <summary>
        /// Set at construction; the demo window is measured from this time.
        /// </summary>
        private DateTime StartedAt { get; set; }
        /// <summary>
        /// Low 16 bits come from the first dongle word and high 16 bits from the second.
        /// </summary>
        private uint DongleBits { get; set; }
        private uint DongleID1 { get; set; }
        private uint DongleID2 { get; set; }
        /// <summary>
        /// Set when the library or either function cannot be bound; every refresh then reports an
        /// empty key and no bits.
        /// </summary>
        private bool DongleDLLNotFound { get; set; }
        /// <summary>
        /// True until a timer tick finds 90 minutes passed without the full-version bit; after
        /// that, demo-mode checks return false.
        /// </summary>
        private bool IsWithinDemoTimeRange { get; set; }

        /// <summary>
        /// Null until a dongle read succeeds; it anchors the five-minute grace period for later
        /// failed reads.
        /// </summary>
        private DateTime? LastSuccessfullDongleAccess { get; set; }

        #region P/Invoke
        /// <summary>
        /// Both delegates use stdcall and return true when the library call succeeded; their
        /// results arrive through the ref parameters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool ReadDongleDelegate(ref String KeyText, ref UInt16 Bits1, ref UInt16 Bits2,
                                                 ref UInt32 ID1, ref UInt32 ID2);
        private ReadDongleDelegate DLLReadDongle;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool ReadModuleKeyDelegate(String KeyText, ref UInt16 Bits1, ref UInt16 Bits2, ref UInt16 Bits3,
                                                    ref UInt32 ID1, ref UInt32 ID2, ref Byte ApplicationBit);
        private ReadModuleKeyDelegate DLLReadModuleKey;
        #endregion

        public DongleLicense()
        {
            this.IsWithinDemoTimeRange = true;
            this.LastDongleUpdate = DateTime.MinValue;
            this.StartedAt = DateTime.Now;
            ModuleKeyText = EmptyKey;
            DongleKeyText = EmptyKey;

            // Dongle Access Library
            var directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var libraryPath = Path.Combine(directoryPath, "Dongle.dll");

            if (!File.Exists(libraryPath))
            {
                Logger.ErrorFormat("Dongle.dll not found - Dongle Hardware not available");
                DongleDLLNotFound = true;
            }
            else
            {
                IntPtr libraryHandle = NativeMethods.LoadLibrary(libraryPath);
                // A zero handle means the library could not be loaded, so the instance runs
                // without dongle access.
                if (libraryHandle != IntPtr.Zero)
                {
                    // Get Pointer for function ReadDongle
                    try
                    {
                        IntPtr pFunction = NativeMethods.GetProcAddress(libraryHandle, "ReadDongle");
                        // A missing export aborts binding; the catch below then marks the library
                        // as unusable even if ReadDongle was already bound.
                        if (pFunction == IntPtr.Zero)
                            throw new Exception("Function ReadDongle not found.");

                        DLLReadDongle = (ReadDongleDelegate)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(ReadDongleDelegate));

                        // Get Pointer for function ReadModuleKey
                        pFunction = NativeMethods.GetProcAddress(libraryHandle, "ReadModuleKey");
                        if (pFunction == IntPtr.Zero)
                            throw new Exception("Function ReadModuleKey not found.");

                        DLLReadModuleKey = (ReadModuleKeyDelegate)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(ReadModuleKeyDelegate));
                    }
                    catch (Exception)
                    {
                        DongleDLLNotFound = true;
                    }
                }
                else
                {
                    DongleDLLNotFound = true;
                }
            }


            // Created with only a callback, the timer does not fire until StartPollingStatus gives
            // it a schedule.
            DongleTimer = new Timer(DongleTimerEllapsed);
            // The first read happens here, so DongleBits is filled before any check or timer tick.
            RefreshDongleData();
        }

        private void DongleTimerEllapsed(object state)
        {
            try
            {
                // Bit 4 of DongleBits marks the full version; for example, DongleBits 0x13 has it
                // and 0x0F does not.
                UInt32 licFullVersion = 0x0010;   // bit 4

                bool fullversion = (DongleBits & licFullVersion) != 0;

                if (!fullversion)
                {
                    // Without that bit, every tick after 90 minutes from construction clears the
                    // demo flag and raises LicenseNotValid again, so subscribers get one event per
                    // tick.
                    if ((DateTime.Now.Subtract(StartedAt) > TimeSpan.FromMinutes(90)))
                    {
                        this.IsWithinDemoTimeRange = false;
                        RaiseLicenseChanged(LicenseState.LicenseNotValid);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void RaiseLicenseChanged(LicenseState newState)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // it null; the sender is passed as null.
            LicenseEventHandler handler = LicenseChanged;
            if (handler != null)
                handler(null, new LicenseEventArgs(newState));
        }

        #region Dongle access
        private void RefreshDongleData()
        {
            // If another thread holds the lock for more than 50 ms, this refresh is skipped and
            // the previous values stay.
            if (!Monitor.TryEnter(this, 50))
                return;

            try
            {
                if (DongleDLLNotFound)
                {
                    DongleKeyText = EmptyKey;
                    DongleBits = 0;
                    return;
                }

                // Reads the dongle at most once per second; calls in between keep the stored
                // values.
                if ((DateTime.Now - LastDongleUpdate) > TimeSpan.FromSeconds(1))
                {
                    String kt = EmptyKey;
                    UInt16 dongleBits1 = 0;
                    UInt16 dongleBits2 = 0;
                    UInt32 dongleId1 = 0;
                    UInt32 dongleId2 = 0;

                    // Stamped before the call as well as after it, so a call that throws still
                    // counts toward the one-second limit.
                    LastDongleUpdate = DateTime.Now;

                    try
                    {
                        bool comAccessFailed = false;
                        bool dongleNotFound = false;

                        // A false return counts as a communication failure, and true with the key
                        // text still EmptyKey counts as no dongle present.
                        if (DLLReadDongle(ref kt, ref dongleBits1, ref dongleBits2, ref dongleId1, ref dongleId2))
                        {
                            if (kt != EmptyKey)
                            {
                                DongleKeyText = kt;
                                // For example, words 0x0010 and 0x0001 give 0x00010010.
                                DongleBits = (uint)dongleBits1 | ((uint)dongleBits2 << 16);
                                DongleID1 = dongleId1;
                                DongleID2 = dongleId2;
                                LastSuccessfullDongleAccess = DateTime.Now;
                            }
                            else
                            {
                                dongleNotFound = true;
                            }
                        }
                        else
                        {
                            comAccessFailed = true;
                        }

                        if (comAccessFailed || dongleNotFound)
                        {
                            // Never read successfully: only the key text is reset, because bits
                            // and IDs have never been set from a dongle.
                            if (LastSuccessfullDongleAccess == null)
                            {
                                DongleKeyText = EmptyKey;
                            }
                            else
                            {
                                // Failures within five minutes of the last good read keep the
                                // previous key, bits and IDs; after that, all of them are cleared.
                                if ((DateTime.Now - LastSuccessfullDongleAccess.Value).TotalMinutes > 5)
                                {
                                    DongleKeyText = EmptyKey;
                                    DongleBits = 0;
                                    DongleID1 = 0;
                                    DongleID2 = 0;
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }
                    LastDongleUpdate = DateTime.Now;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        #endregion

        /// <summary>
        /// Returns the module key's 48 bits, or 0 when either key text is EmptyKey, the key's IDs
        /// differ from the dongle's, its application bit differs from applicationBit, or the
        /// library rejects the key; rejections leave LastBitValues unchanged.
        /// </summary>
        private UInt64 EvaluateModuleKey(int applicationBit, string moduleKeyText)
        {
            // If the lock stays busy for more than 50 ms, the last accepted bits are returned
            // without any check.
            if (Monitor.TryEnter(this, 50))
            {
                try
                {
                    // Monitor is reentrant, so the TryEnter inside RefreshDongleData succeeds on
                    // this same thread.
                    RefreshDongleData();
                    if (DongleKeyText == EmptyKey)
                        return 0;

                    if (moduleKeyText == DongleLicense.EmptyKey)
                        return 0;

                    // The library is read only when more than three seconds have passed since
                    // LastModuleKeyUpdate; otherwise the stored bits are returned.
                    if (DateTime.Now > LastModuleKeyUpdate.AddSeconds(3))
                    {
                        UInt16 wModuleBits1 = 0;
                        UInt16 wModuleBits2 = 0;
                        UInt16 wModuleBits3 = 0;
                        UInt32 wModuleID1 = 0;
                        UInt32 wModuleID2 = 0;
                        Byte appBit = 0;

                        if (DLLReadModuleKey(moduleKeyText, ref wModuleBits1, ref wModuleBits2, ref wModuleBits3,
                                             ref wModuleID1, ref wModuleID2, ref appBit))
                        {
                            if ((DongleID1 != wModuleID1) || (DongleID2 != wModuleID2))
                                return 0;

                            if (applicationBit != appBit)
                                return 0;

                            // For example, words 0x0001, 0x0000 and 0x0002 give
                            // 0x0000000200000001.
                            LastBitValues = (ulong)wModuleBits1 | ((ulong)wModuleBits2 << 16) | ((ulong)wModuleBits3 << 32);

                            return LastBitValues;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return LastBitValues;
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            else
            {
                return LastBitValues;
            }
        }

        private bool InternalCheckApplication(int applicationBit)
        {
            RefreshDongleData();

            // For example, applicationBit 4 gives mask 0x10; C# takes an int shift count modulo
            // 32, so 33 tests the same bit as 1.
            UInt32 mask = (UInt32)(1 << applicationBit);
            return (DongleBits & mask) != 0;
        }
        /// <summary>
        /// Gives the same result as CheckIsApplicationLicensed(int): it checks only the dongle bit,
        /// with no module key or demo check.
        /// </summary>
        public bool CheckDongleBit(int applicationBit)
        {
            return InternalCheckApplication(applicationBit);
        }

        public bool CheckIsApplicationLicensed(int applicationBit)
        {
            return InternalCheckApplication(applicationBit);
        }

        /// <summary>
        /// A full license needs the dongle bit and the Version3 bit of the module key for the same
        /// application; otherwise isDemoMode is true and the result is whether the demo window is
        /// still open.
        /// </summary>
        public bool CheckIsApplicationLicensed(int applicationBit, out bool isDemoMode)
        {
            bool hasArchiveLicense = InternalCheckApplication(applicationBit);
            bool hasArchiveModuleKeyLicense = this.InternalCheckModule(applicationBit, (int)ModuleType.Version3);
            if (hasArchiveLicense && hasArchiveModuleKeyLicense)
            {
                isDemoMode = false;
                return true;
            }

            isDemoMode = true;
            return this.IsWithinDemoTimeRange;
        }

        private bool InternalCheckModule(int applicationBit, int moduleBit)
        {
            // With no module key set, no module is licensed and the library is not called.
            if (this.ModuleKeyText == DongleLicense.EmptyKey)
                return false;

            ulong moduleBits = EvaluateModuleKey(applicationBit, this.ModuleKeyText);
            
            // The shift is on a ulong, so module bits 0 to 47 map onto the three module words.
            ulong mask = ((ulong)1 << moduleBit);
            return ((moduleBits & mask) != 0);
        }

        public bool CheckModuleKeyBit(int applicationBit, int moduleBit)
        {
            return this.InternalCheckModule(applicationBit, moduleBit);
        }

        /// <summary>
        /// With a full license, the answer is the requested module bit; otherwise every module
        /// counts as licensed while the demo window is open.
        /// </summary>
        public bool CheckIsModuleLicensed(int applicationBit, int moduleBit)
        {
            bool hasArchiveLicense = InternalCheckApplication(applicationBit);
            bool hasArchiveModuleKeyLicense = this.InternalCheckModule(applicationBit, (int)ModuleType.Version3);
            
            if (hasArchiveLicense && hasArchiveModuleKeyLicense)
            {
                return this.InternalCheckModule(applicationBit, moduleBit);
            }

            return this.IsWithinDemoTimeRange;
        }

        public event LicenseEventHandler LicenseChanged;

        #region RefreshTimer
        /// <summary>
        /// Poll period in milliseconds, used by StartPollingStatus.
        /// </summary>
        protected int RefreshTimer_Interval = 5000;
        private Timer DongleTimer { get; set; }
        public void StopPollingStatus()
        {
            // uint.MaxValue is the unsigned infinite due time, so the callback stops firing until
            // StartPollingStatus runs.
            DongleTimer.Change(uint.MaxValue, 1000);
        }

        public void StartPollingStatus()
        {
            // The first tick fires immediately, then every RefreshTimer_Interval milliseconds.
            DongleTimer.Change(0, RefreshTimer_Interval);
        }

        #endregion
        /// <summary>
        /// Static, so every instance shares the last accepted module bits.
        /// </summary>
        private static ulong LastBitValues = 0;
        /// <summary>
        /// Set by the caller; while it is EmptyKey, every module check fails.
        /// </summary>
        public string ModuleKeyText { get; set; }

        #region IDongleLicense
        /// <summary>
        /// Written only by RefreshDongleData; it is EmptyKey whenever no dongle is available or the
        /// grace period has run out.
        /// </summary>
        public string DongleKeyText { get; private set; }
        #endregion
    }

    public class LicenseException : Exception
    {

        public LicenseException()
        {
        }

        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

}
