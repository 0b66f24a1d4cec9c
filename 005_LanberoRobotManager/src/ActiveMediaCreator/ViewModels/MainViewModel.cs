/*
 * Builds and owns the view models of the main window and exposes them to bindings. The query model
 * gets the same configuration and job manager instances the window shows, so moves queued from a
 * query appear in the job lists. It also opens settings streams in isolated storage and keeps two
 * mirrored properties for the info buttons.
 */
using System.Windows;
using log4net;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    using MVVMFramework;
    using System.IO.IsolatedStorage;
    using System.IO;

    public class MainViewModel : NotifyingObject
    {

        #region Ctor
        public MainViewModel()
        {
            Configuration = new ConfigurationViewModel();
            Log = new LogViewModel();
            // Constructing the job manager starts its background job loop.
            MoveJobManager = new MoveJobListViewModel();
            // Must come after Configuration and MoveJobManager, because this constructor throws on
            // null arguments.
            DicomQuery = new DicomQueryViewModel(Configuration, MoveJobManager);
            AreInfoButtonsVisible = false;
            // Visibility defaults to Visible while the bool defaults to false, so the assignment
            // above changes nothing and this one puts both properties into the hidden state.
            InfoButtonsVisibility = Visibility.Hidden;     
        }
        #endregion

        #region Properties

        public ConfigurationViewModel Configuration { get; private set; }
        public LogViewModel Log { get; private set; }
        public DicomQueryViewModel DicomQuery { get; private set; }
        public MoveJobListViewModel MoveJobManager { get; private set; }

        /// <summary>
        /// The caller owns the returned stream and must dispose it; mode decides whether the file
        /// is created, opened or truncated.
        /// </summary>
        public Stream GetSettingsStream(string fileName, FileMode mode)
        {
            var fs = new IsolatedStorageFileStream(fileName, mode);
            return fs;
        }

        public void ShutDown()
        {
            // Only stops the job loop from picking up new jobs.
            MoveJobManager.ShutDown();
        }
        #endregion

        private bool _AreInfoButtonsVisible;
        /// <summary>
        /// Setting either property sets the other; the equality check makes the second call a
        /// no-op, so the recursion ends after one round. Collapsed counts as not visible.
        /// </summary>
        public bool AreInfoButtonsVisible
        {
            get { return _AreInfoButtonsVisible; }
            set
            {
                if (value != _AreInfoButtonsVisible)
                {
                    _AreInfoButtonsVisible = value;
                    InfoButtonsVisibility = value ? Visibility.Visible : Visibility.Hidden;
                    OnPropertyChanged("AreInfoButtonsVisible");
                }
                
            }
        }

        private Visibility _InfoButtonsVisibility;
        public Visibility InfoButtonsVisibility
        {
            get { return _InfoButtonsVisibility; }
            set
            {
                if (value != _InfoButtonsVisibility)
                {
                    _InfoButtonsVisibility = value;
                    AreInfoButtonsVisible = value == Visibility.Visible ? true : false;
                    OnPropertyChanged("InfoButtonsVisibility");
                }
            }
        }
    }

}
