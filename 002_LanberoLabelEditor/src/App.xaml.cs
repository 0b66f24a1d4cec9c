/*
 * Starts the label editor. The constructor shows a splash screen, sets the UI culture from the
 * saved language setting, loads the application resources and builds the main window around a
 * single MainWindowViewmodel. It then loads a template file named by the first command-line
 * argument. Order matters here: the culture is set before resources and windows are created, so
 * localized texts resolve in the chosen language. The viewmodel and window are kept in fields and
 * exposed read-only, and the Exit handler wired in the XAML logs shutdown.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

using log4net;
using System.IO;
using Lanbero.LabelEditor.Viewmodel;

using Lanbero.LabelEditor.View;
using WPFLocalizeExtension;
using WPFLocalizeExtension.Engine;
using Lanbero.LabelEditor.Properties;

namespace Lanbero.LabelEditor
{
    // Set the build action of all files belonging to Label Editor to either ApplicationDefinition (App.xaml) or Page (the rest).
    
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged
    {
        #region Fields

        private MainWindowViewmodel _mainWindowViewmodel;
        private MainWindow _mainWindow;
        private Splashscreen _splashscreen;

        /// <summary>
        /// One logger for the App type, used for all startup, load and shutdown messages.
        /// </summary>
        private ILog _logger = LogManager.GetLogger(typeof(App));

        #endregion

        public App()
        {
            // Show splashscreen.
            _logger.Debug("Initializing splashscreen.");
            _splashscreen = new Splashscreen();
            _splashscreen.Show();
            _logger.Debug("Splashscreen initialized and shown.");

            _logger.Info("***** Label Editor startup **********************************");          
  
            // Construct resource pool.
            // Must be done as first step of initialization to make sure the Strings are available to the remaining code.
            _logger.Debug("Initializing program resources.");
            // CreateSpecificCulture turns a neutral name such as "de" into a specific culture such
            // as de-DE. Setting it before InitializeComponent lets resources loaded there use that
            // language.
            LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(Lanbero.LabelEditor.Properties.Settings.Default.UsedUILanguage);
            InitializeComponent();            
            _logger.Debug("Program resources initialized.");
            

            // Create and initialize viewmodels.
            _logger.Debug("Initialising viewmodels.");
            _mainWindowViewmodel = new MainWindowViewmodel();
            _logger.Debug("Viewmodels initialized.");

            // Construct and show main window.
            _logger.Debug("Initializing main window.");
            // The same viewmodel instance is passed to the window and also set as its DataContext,
            // so bindings and window code share one state.
            _mainWindow = new MainWindow(_mainWindowViewmodel);
            _mainWindow.DataContext = _mainWindowViewmodel;
            _mainWindow.Show();
            _logger.Debug("Main window initialized and shown.");

            _logger.Info("***** Label Editor initialized successfully. ****************");

            // Check for commandline parameters.
            string[] args = Environment.GetCommandLineArgs();

            // Element 0 of GetCommandLineArgs is the program itself, so a template path is present
            // only when there are at least two entries; an empty first argument is ignored.
            if (args.ToList().Count() > 1 && Environment.GetCommandLineArgs()[1] != "" && Environment.GetCommandLineArgs()[1] != null)
            {
                _logger.Info(String.Format("Found commandline parameters."));

                // Only one command line parameter defined (the label file to load).
                string labelFile = Environment.GetCommandLineArgs()[1];

                // Load the given label file if it is found.
                _logger.Info(String.Format("Trying to load label template file: {0}", labelFile));
                // A missing file is only logged, and the editor stays open without loading
                // anything.
                if (File.Exists(labelFile))
                {
                    // Load errors are caught so a bad file cannot stop startup; only the exception
                    // message is logged, not the stack trace.
                    try
                    {
                        _mainWindowViewmodel.labelFileViewmodel.Load(labelFile);
                        _logger.Info(String.Format("File loaded successfully: {0}", labelFile));
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(String.Format("An exception occurred loading a label template file: {0}. Exception was: {1}", labelFile, ex.Message));
                    }
                }
                else
                {
                    _logger.Error(String.Format("Could not load label template file; the file does not exist: {0}", labelFile));
                }
            }


        }



        #region Accessors

        /// <summary>
        /// Assigned once in the constructor and not replaced, so it is non-null once construction
        /// has finished.
        /// </summary>
        public MainWindowViewmodel mainWindowViewmodel
        {
            get { return _mainWindowViewmodel; }
        }

        public MainWindow mainWindow
        {
            get { return _mainWindow; }
        }
        #endregion



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a subscriber removed between the null check
            // and the call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion



        #region Event methods

        /// <summary>
        /// Wired through the Exit attribute in App.xaml; it runs when the application shuts down.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            _logger.Info("***** Label Editor shutting down ******************************");
        }
        #endregion
    }
}
