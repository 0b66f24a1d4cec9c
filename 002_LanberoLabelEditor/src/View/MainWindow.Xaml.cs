/*
 * Connects the menus, toolbar and zoom controls of the main window to the label-file viewmodel and
 * the designer-canvas viewmodel, and does the open, save, close and print work itself. The
 * constructor takes the main viewmodel and reads the label-file viewmodel from it. It gives the
 * canvas its own DataContext and then registers command bindings that send undo, redo, delete,
 * z-order and alignment commands to the canvas viewmodel. Buttons that add items get a
 * DesignerCanvasViewmodel from the application resources, while the command bindings use the one
 * held by the main viewmodel. New, Open, Close and window closing all run SaveChangesQuestion
 * first, which can save the file and then closes it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Lanbero.LabelEditor.Viewmodel;
using Lanbero.LabelEditor.Code;
using System.Printing;
using log4net;
using System.Reflection;

namespace Lanbero.LabelEditor.View
    {
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
        {
        #region Private Data

        /// <summary>
        /// Logger for this type, used for component start-up and exit messages.
        /// </summary>
        ILog _logger = log4net.LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// Save-dialog settings for password printouts. A dialog filter is made of
        /// description|pattern pairs, all separated by |.
        /// </summary>
        private const string _passwordPrintoutDefaultExt = ".hpp";
        private const string _passwordPrintoutDefaultFilename = "unknown.hpp";
        private const string _passwordPrintoutFilter = "Hipax password printouts (.hpp)|*.hpp";

        /// <summary>
        /// Save-dialog settings for CD labels. They are also used as the defaults of the open
        /// dialog.
        /// </summary>
        private const string _cdLabelDefaultExt = ".lb4";
        private const string _cdLabelDefaultFilename = "unknown.lb4";
        private const string _cdLabelFilter = "Hipax labelfiles (.lb4)|*.lb4";

        /// <summary>
        /// Open-dialog filter that lists both label kinds plus an all-files entry, so either kind
        /// can be chosen from one dialog.
        /// </summary>
        private const string _completeFilter = "Hipax labelfiles (.lb4)|*.lb4|Hipax password printouts (.hpp)|*.hpp|All files (*.*)|*.*";

        #endregion


        #region Constructor
        /// <summary>
        /// Sets the viewmodel fields before InitializeComponent. The canvas DataContext can only be
        /// set after it, because MyDesignerCanvas is created by InitializeComponent. Command
        /// bindings come last because they subscribe to handlers on the canvas viewmodel.
        /// </summary>
        public MainWindow(MainWindowViewmodel thisDataContext)
            {
            _viewModel = thisDataContext;

            // Window bindings resolve against the main viewmodel. The canvas gets a different
            // DataContext below, which it does not inherit from the window.
            this.DataContext = thisDataContext;

            _labelFileViewmodel = _viewModel.labelFileViewmodel;

            _logger.Debug("Initializing MainWindow components");
            InitializeComponent();
            _logger.Debug("MainWindow components initialized.");

            this.MyDesignerCanvas.DataContext = _viewModel.designerCanvasViewmodel;

            MakeCommandBindings();
            }

        #endregion


        #region Data

        /// <summary>
        /// Both are assigned only in the constructor. The label-file viewmodel is read once from
        /// the main viewmodel and kept for all file operations.
        /// </summary>
        MainWindowViewmodel _viewModel;
        LabelFileViewmodel _labelFileViewmodel;

        /// <summary>
        /// Read-only access to the label-file viewmodel that the window works on.
        /// </summary>
        public LabelFileViewmodel labelFileViewmodel
            {
            get { return _labelFileViewmodel; }
            }

        #endregion


        #region Event handlers

        /// <summary>
        /// After the canvas viewmodel is reset, the zoom is refitted to the available height. A new
        /// RoutedEventArgs is passed because the fit handler does not read its arguments.
        /// </summary>
        private void MyDesignerCanvas_ViewmodelReseted(object sender, EventArgs e)
            {
            this.SnapToHeightButton_Click(this, new RoutedEventArgs());
            }

            #region Command handling

            /// <summary>
            /// Returns true only while a label file is open. It returns the value rather than
            /// setting e.CanExecute.
            /// </summary>
            private bool CanExecuteGridActive(object sender, CanExecuteRoutedEventArgs e)
                {
                return _labelFileViewmodel.IsFileOpen;
                }

            #region buttons

            /// <summary>
            /// Makes the ToggleButtons in a panel exclusive. The Checked event bubbles up with
            /// e.Source set to the button that was checked, and every other ToggleButton child is
            /// unchecked. For example, checking GridButton clears HelpLinesButton. Children that
            /// are not ToggleButtons fail the as-cast and are skipped. The sender must be a Panel,
            /// otherwise p is null and the loop throws.
            /// </summary>
            private void ModePanel_Checked(object sender, RoutedEventArgs e)
                {
                Panel p = sender as Panel;

                foreach (object o in p.Children)
                    {
                    ToggleButton b = o as ToggleButton;

                    if (b != null && e.Source != b)
                        {
                        b.IsChecked = false;
                        }
                    }
                }


            /// <summary>
            /// Shows the slider value as a whole percentage. The int cast truncates: 0.946 becomes
            /// "94 %" and 1.0 becomes "100 %".
            /// </summary>
            private void Scale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
                {
                ScaleLabel.Text = 
                    ((int)(e.NewValue * 100)).ToString() +
                    " %";
                }
            #endregion

            #region File handling

            /// <summary>
            /// With no file open it does nothing and returns true. An unchanged file is closed
            /// without asking. For a changed file the Yes/No box offers no cancel: No discards the
            /// changes and closes the file, while Yes saves first. The method returns false only
            /// when Yes was chosen for an unnamed file and the Save As dialog was then cancelled.
            /// In that case the file stays open.
            /// </summary>
            private bool SaveChangesQuestion()
                {
                bool retval = true;

                if (_labelFileViewmodel.IsFileOpen)
                    {
                    if (_labelFileViewmodel.IsFileChanged)
                        {
                        if (MessageBox.Show(this,
                            Globalization.GetLocalizedString("MainWindowSaveChangesText"),
                            Globalization.GetLocalizedString("MainWindowSaveChangesTitle"),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                            // A file that already has a name is saved in place. An unnamed file
                            // goes through the Save As dialog.
                            if (_labelFileViewmodel.Filename != null &&
                                _labelFileViewmodel.Filename != String.Empty)
                                {
                                _labelFileViewmodel.Save();
                                }
                            else
                                {
                                // Returning here skips Close, so the unsaved edits stay in the
                                // editor.
                                if (!SaveAsQuestion())
                                    {
                                    return false;
                                    }
                                retval = true;
                                }
                            }
                        }

                    // Reached after a successful save, after No, or when nothing changed. In every
                    // one of these cases the file is closed.
                    _labelFileViewmodel.Close();
                    }
                return retval;
                }


            /// <summary>
            /// Pre-fills the save dialog with the current file name, or with the default name for
            /// the label kind when there is none. It limits the dialog to that kind's extension. It
            /// returns true only when the user confirmed and Save(filename) was called. For other
            /// label kinds, name and filter are left unset.
            /// </summary>
            private bool SaveAsQuestion()
                {
                bool retval = false;

                DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;
                SaveFileDialog dlg = new SaveFileDialog();

                if (_labelFileViewmodel.Filename == null ||
                    _labelFileViewmodel.Filename == String.Empty)
                    {
                    if (_labelFileViewmodel.EditedLabelType == EditedLabelType.CDLabel)
                        {
                        dlg.FileName = _cdLabelDefaultFilename;
                        }
                    else if (_labelFileViewmodel.EditedLabelType == EditedLabelType.PasswordPrintoutLabel)
                        {
                        dlg.FileName = _passwordPrintoutDefaultFilename;
                        }
                    }
                else
                    {
                    dlg.FileName = _labelFileViewmodel.Filename;
                    }

                // The filter offers only the extension that matches the kind being edited.
                switch (_labelFileViewmodel.EditedLabelType)
                    {
                    case EditedLabelType.CDLabel:
                        dlg.DefaultExt = _cdLabelDefaultExt;
                        dlg.Filter = _cdLabelFilter;
                        break;
                    case EditedLabelType.PasswordPrintoutLabel:
                        dlg.DefaultExt = _passwordPrintoutDefaultExt;
                        dlg.Filter = _passwordPrintoutFilter;
                        break;
                    }

                bool? result = dlg.ShowDialog();

                // ShowDialog returns bool?, and both null and false mean the dialog was cancelled,
                // so only true proceeds.
                if (result == true)
                    {
                    string filename = dlg.FileName;

                    _labelFileViewmodel.Save(filename);
                    retval = true;
                    }
                return retval;
                }

            #endregion

            #region additional things

            /// <summary>
            /// Shuts down the whole application, not just this window.
            /// </summary>
            private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
                {
                _logger.Info("Client wants to exit program.");
                Application.Current.Shutdown();
                }

            #endregion

            #region AddItem

            #region Commands

            /// <summary>
            /// Scales the grid so its unscaled width fills 94 % of the viewport width, which leaves
            /// a small margin. ActualWidth is measured before the LayoutTransform, so the current
            /// zoom does not affect the result. For example, a viewport of 800 and a grid of 400
            /// give 800 / 400 × 0.94 = 1.88. The slider coerces values to its range of 0.1 to 4, so
            /// 800 / 150 × 0.94 ≈ 5.01 becomes 4. Before layout ActualWidth is 0, and the early
            /// return avoids dividing by it.
            /// </summary>
            private void SnapToWidthButton_Click(object sender, System.Windows.RoutedEventArgs e)
                {
                if (WrappingGrid.ActualWidth == 0) { return; }
                Scale.Value = (WrappingScrollViewer.ViewportWidth / WrappingGrid.ActualWidth * 0.94);
                }

            /// <summary>
            /// Same calculation using heights. A viewport of 600 and a grid of 500 give 600 / 500 ×
            /// 0.94 = 1.128.
            /// </summary>
            private void SnapToHeightButton_Click(object sender, System.Windows.RoutedEventArgs e)
                {
                if (WrappingGrid.ActualWidth == 0) { return; }
                Scale.Value = (WrappingScrollViewer.ViewportHeight / WrappingGrid.ActualHeight * 0.94);
                }

            /// <summary>
            /// Resets the zoom to 100 %. The Scale_ValueChanged handler then updates the percentage
            /// label.
            /// </summary>
            private void NoZoomButton_Click(object sender, System.Windows.RoutedEventArgs e)
                {
                Scale.Value = 1.0;
                }

            #endregion

            #endregion /*Commands*/

            #endregion

        #endregion


        #region Helper things

        /// <summary>
        /// Creates the item through the canvas viewmodel stored in the application resources under
        /// "DesignerCanvasViewmodel". The as-cast gives null if that resource is not of that type.
        /// </summary>
        private void LineButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            myd.AddNewLineItem();
            }

        private void RectangleButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            StaticTextLabelViewmodel mytest = new StaticTextLabelViewmodel();
            mytest.Visibility = System.Windows.Visibility.Visible;
            }

        /// <summary>
        /// These item buttons all hand creation to the same resource-held canvas viewmodel, and
        /// only the Add method they call differs.
        /// </summary>
        private void StaticTextBoxButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;
            myd.AddNewStaticTextBox();
            }

        private void RoundedTextBoxButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;
            myd.AddNewRoundedTextBox();
            }

        private void DynamicTextBoxButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;
            myd.AddNewDynamicTextBox();
            }

        private void DynamicTableButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;
            myd.AddNewDynamicTable();
            }

        /// <summary>
        /// The canvas is set to 400 × 400 through the main viewmodel before the new CD label is
        /// created.
        /// </summary>
        private void NewCDLabelFileMenuItem_Click(object sender, RoutedEventArgs e)
            {
            if (!SaveChangesQuestion()) { return; }

            _viewModel.SetSize(400, 400);
            _labelFileViewmodel.NewCDLabel();
            }

        /// <summary>
        /// The size is cleared to 0 × 0, then the size window opens modeless. Show returns at once,
        /// so NewPasswordPrintoutLabel runs before the user has entered a size.
        /// </summary>
        private void NewPasswordPrintoutFileMenuItem_Click(object sender, RoutedEventArgs e)
            {
            if (!SaveChangesQuestion()) { return; }

            _viewModel.SetSize(0, 0);

            var sizeConstraintsWindow = new SizeConstraintsWindow(_viewModel);

            sizeConstraintsWindow.Show();

            _labelFileViewmodel.NewPasswordPrintoutLabel();
            }


        /// <summary>
        /// The dialog is prepared first, but it is shown only after SaveChangesQuestion succeeds.
        /// If the user cancels Save As, the current file stays open and no dialog appears. Any
        /// exception thrown by Load shows a localized message and closes the label file again.
        /// </summary>
        private void OpenMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = _cdLabelDefaultFilename;
            dlg.DefaultExt = _cdLabelDefaultExt;
            dlg.Filter = _completeFilter;

            if (SaveChangesQuestion())
                {
                bool? result = dlg.ShowDialog();

                if (result == true)
                    {
                    string filename = dlg.FileName;

                    try
                        {
                        _labelFileViewmodel.Load(filename);
                        }
                    catch
                        {
                        MessageBox.Show(
                            Globalization.GetLocalizedString("MainWindowOpenNotPossibleText"));

                        _labelFileViewmodel.Close();
                        }
                    }
                }
            }

        /// <summary>
        /// Closing means SaveChangesQuestion, which asks about unsaved changes and then closes the
        /// file.
        /// </summary>
        private void CloseMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            SaveChangesQuestion();
            }

        /// <summary>
        /// An unnamed file opens the Save As dialog, and a named file is saved in place without a
        /// dialog.
        /// </summary>
        private void SaveMenuItem_Click(object sender, RoutedEventArgs e)
            {
            if (_labelFileViewmodel.Filename == null ||
                _labelFileViewmodel.Filename == String.Empty)
                {
                SaveAsQuestion();
                }
            else
                {
                _labelFileViewmodel.Save();
                }
            }

        private void SaveAsMenuItem_Click(object sender, RoutedEventArgs e)
            {
            SaveAsQuestion();
            }

        /// <summary>
        /// After the user picks a printer, the imageable area for the chosen ticket is read in
        /// 1/96-inch units. The ratio is the smaller of the width and height ratios, so the whole
        /// canvas fits and keeps its aspect. For example, an area of 720 × 960 and a canvas of 400
        /// × 400 give min(1.8, 2.4) = 1.8. The canvas is scaled, laid out at the printable origin,
        /// printed, and then its on-screen layout is restored.
        /// </summary>
        private void PrintMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            PrintDialog dlg = new PrintDialog();

            if (dlg.ShowDialog() == true)
                {
                PrintCapabilities cap;
                cap = dlg.PrintQueue.GetPrintCapabilities(dlg.PrintTicket);

                // The sizes are recorded before the transform changes layout, so the canvas can be
                // arranged back afterwards.
                double originalWidth = this.MyDesignerCanvas.ActualWidth;
                double originalHeight = this.MyDesignerCanvas.ActualHeight;

                double ratio = 
                    Math.Min(cap.PageImageableArea.ExtentWidth / this.MyDesignerCanvas.ActualWidth,
                    cap.PageImageableArea.ExtentHeight / this.MyDesignerCanvas.ActualHeight);

                // A LayoutTransform is used so that the Measure and Arrange calls below lay out
                // the canvas at the scaled size.
                this.MyDesignerCanvas.LayoutTransform = new ScaleTransform(ratio, ratio);

                Size size = new Size(cap.PageImageableArea.ExtentWidth, cap.PageImageableArea.ExtentHeight);
                MyDesignerCanvas.Measure(size);
                // Arranging at the imageable origin offsets the output past the printer's
                // unprintable margin.
                this.MyDesignerCanvas.Arrange(new Rect(new Point(cap.PageImageableArea.OriginWidth, cap.PageImageableArea.OriginHeight), size));

                dlg.PrintVisual(this.MyDesignerCanvas, "Lanbero Label Editor printjob");

                // Removes the scaling and arranges the canvas at its recorded size so the screen
                // shows it as before.
                this.MyDesignerCanvas.LayoutTransform = null;
                this.MyDesignerCanvas.Arrange(new Rect(0, 0, originalWidth, originalHeight));
                }
            }

        /// <summary>
        /// Opens the size window modeless, sharing the main viewmodel so its changes apply to the
        /// open label.
        /// </summary>
        private void ChangeLabelSizeMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            var sizeConstraintsWindow = new SizeConstraintsWindow(_viewModel);

            sizeConstraintsWindow.Show();
            }


        /// <summary>
        /// How-to and About windows open modeless, each as a new instance on every click.
        /// </summary>
        private void HowToMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            var howtoWindow = new HowtoWindow();

            howtoWindow.Show();
            }

        private void AboutMenuitem_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            var aboutWindow = new AboutWindow();

            aboutWindow.Show();
            }

        /// <summary>
        /// Offers common image formats as semicolon-separated patterns in one filter entry. A
        /// cancelled dialog adds nothing, and the chosen path is passed to the canvas viewmodel.
        /// </summary>
        private void ImageButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dialog.FileName = "";
            dialog.DefaultExt = ".jpg";
            dialog.Filter = "image files (.jpg .jpeg .png .bmp .gif)|*.jpg; *.jpeg; *.png; *.bmp; *.gif";


            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dialog.ShowDialog();


            if (result == true)
                {
                string imageFilename = dialog.FileName;

                myd.AddNewImageItem(imageFilename);
                }
            }
        /// <summary>
        /// Same dialog as for images. The canvas Width and Height passed here are the set
        /// properties, which are NaN unless set explicitly, not the laid-out ActualWidth and
        /// ActualHeight.
        /// </summary>
        private void BackgroundImageButton_Click(object sender, RoutedEventArgs e)
            {
            DesignerCanvasViewmodel myd = Application.Current.Resources["DesignerCanvasViewmodel"] as DesignerCanvasViewmodel;

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dialog.FileName = "";
            dialog.DefaultExt = ".jpg";
            dialog.Filter = "image files (.jpg .jpeg .png .bmp .gif)|*.jpg; *.jpeg; *.png; *.bmp; *.gif";


            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dialog.ShowDialog();


            if (result == true)
                {
                string imageFilename = dialog.FileName;

                myd.AddNewBackgroundImage(imageFilename, 
                    MyDesignerCanvas.Width, MyDesignerCanvas.Height);
                }
            }

        /// <summary>
        /// The user is asked about unsaved changes first, then the canvas is cleaned up.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
            {
            if (!this.SaveChangesQuestion())
                {
                e.Cancel = true;
                return;
                }
            this.MyDesignerCanvas.Cleanup();

            }
        #endregion

        /// <summary>
        /// The language menu sets and saves the interface language. Texts read through
        /// Globalization follow at once, the windows' texts at the next start.
        /// </summary>
        private void EnglishMenuItem_Click(object sender, RoutedEventArgs e)
            {
            SetLanguage("en");
            }

        private void DeutschMenuItem_Click(object sender, RoutedEventArgs e)
            {
            SetLanguage("de");
            }

        private void SetLanguage(string language)
            {
            Lanbero.LabelEditor.Properties.Settings.Default.UsedUILanguage = language;
            Lanbero.LabelEditor.Properties.Settings.Default.Save();
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
            }

        #region Command bindings
        /// <summary>
        /// Each binding pairs a command with Executed and CanExecute handlers on the main
        /// viewmodel's canvas viewmodel. The bindings are added to the window, so commands raised
        /// by its menu items route up to them. CanExecute results enable or disable those menu
        /// items. Delete needs a single selection, the four z-order commands share one check, and
        /// the five alignment commands need a multiple selection. Undo, Redo and Delete use the
        /// built-in ApplicationCommands, which bring their standard keyboard gestures. The rest use
        /// the static RoutedCommands below.
        /// </summary>
        private void MakeCommandBindings()
            {
            DesignerCanvasViewmodel dataContext = this._viewModel.designerCanvasViewmodel;

            CommandBinding undoCommand = new CommandBinding(
                ApplicationCommands.Undo);
            undoCommand.Executed += dataContext.UndoCommandHandler;
            undoCommand.CanExecute += dataContext.CanExecuteUndoCommand;
            this.CommandBindings.Add(undoCommand);

            CommandBinding redoCommand = new CommandBinding(
                ApplicationCommands.Redo);
            redoCommand.Executed += dataContext.RedoCommandHandler;
            redoCommand.CanExecute += dataContext.CanExecuteRedoCommand;
            this.CommandBindings.Add(redoCommand);

            CommandBinding deleteCommand = new CommandBinding(
                ApplicationCommands.Delete);
            deleteCommand.Executed += dataContext.DeleteCommandHandler;
            deleteCommand.CanExecute += dataContext.CanExecuteGeneralSingleSelectionCommand;
            this.CommandBindings.Add(deleteCommand);

            CommandBinding moveToFrontCommand = new CommandBinding(
                MoveToFront);
            moveToFrontCommand.Executed += dataContext.MoveToFrontCommandHandler;
            moveToFrontCommand.CanExecute += dataContext.CanExecuteZOrderChangeCommand;
            this.CommandBindings.Add(moveToFrontCommand);

            CommandBinding moveToBackCommand = new CommandBinding(
                MoveToBack);
            moveToBackCommand.Executed += dataContext.MoveToBackCommandHandler;
            moveToBackCommand.CanExecute += dataContext.CanExecuteZOrderChangeCommand;
            this.CommandBindings.Add(moveToBackCommand);

            CommandBinding moveForwardCommand = new CommandBinding(
                MoveForward);
            moveForwardCommand.Executed += dataContext.MoveForwardCommandHandler;
            moveForwardCommand.CanExecute += dataContext.CanExecuteZOrderChangeCommand;
            this.CommandBindings.Add(moveForwardCommand);

            CommandBinding moveBackwardCommand = new CommandBinding(
                MoveBackward);
            moveBackwardCommand.Executed += dataContext.MoveBackwardCommandHandler;
            moveBackwardCommand.CanExecute += dataContext.CanExecuteZOrderChangeCommand;
            this.CommandBindings.Add(moveBackwardCommand);

            CommandBinding arrangeHorizontallyCenteredCommand = new CommandBinding(
                ArrangeHorizontallyCentered);
            arrangeHorizontallyCenteredCommand.Executed += dataContext.ArrangeHorizontallyCenteredCommandHandler;
            arrangeHorizontallyCenteredCommand.CanExecute += dataContext.CanExecuteMultipleSelectionCommand;
            this.CommandBindings.Add(arrangeHorizontallyCenteredCommand);

            CommandBinding arrangeHorizontallyRightCommand = new CommandBinding(
                ArrangeHorizontallyRight);
            arrangeHorizontallyRightCommand.Executed += dataContext.ArrangeHorizontallyRightCommandHandler;
            arrangeHorizontallyRightCommand.CanExecute += dataContext.CanExecuteMultipleSelectionCommand;
            this.CommandBindings.Add(arrangeHorizontallyRightCommand);

            CommandBinding arrangeHorizontallyLeftCommand = new CommandBinding(
                ArrangeHorizontallyLeft);
            arrangeHorizontallyLeftCommand.Executed += dataContext.ArrangeHorizontallyLeftCommandHandler;
            arrangeHorizontallyLeftCommand.CanExecute += dataContext.CanExecuteMultipleSelectionCommand;
            this.CommandBindings.Add(arrangeHorizontallyLeftCommand);

            CommandBinding arrangeVerticallyTopCommand = new CommandBinding(
                ArrangeVerticallyTop);
            arrangeVerticallyTopCommand.Executed += dataContext.ArrangeVerticallyTopCommandHandler;
            arrangeVerticallyTopCommand.CanExecute += dataContext.CanExecuteMultipleSelectionCommand;
            this.CommandBindings.Add(arrangeVerticallyTopCommand);

            CommandBinding arrangeVerticallyBottomCommand = new CommandBinding(
                ArrangeVerticallyBottom);
            arrangeVerticallyBottomCommand.Executed += dataContext.ArrangeVerticallyBottomCommandHandler;
            arrangeVerticallyBottomCommand.CanExecute += dataContext.CanExecuteMultipleSelectionCommand;
            this.CommandBindings.Add(arrangeVerticallyBottomCommand);
            }
        #endregion

        /// <summary>
        /// Shows the executing assembly's version. A version a.b.c.d is shown as "version a.b build
        /// c", without the revision.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            System.Version currentVersion =
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.VersionTextBlock.Text = String.Format("version {0}.{1} build {2}", currentVersion.Major,
                currentVersion.Minor, currentVersion.Build);
            } 
        #region RoutedCommands
        /// <summary>
        /// RoutedCommand holds no logic, and the work happens in the CommandBindings above. Static
        /// instances let the XAML x:Static references and those bindings point at the same objects.
        /// </summary>
        public static readonly RoutedCommand Undocommand = new RoutedCommand();
        public static readonly RoutedCommand RedoCommand = new RoutedCommand();
        public static readonly RoutedCommand MoveToFront = new RoutedCommand();
        public static readonly RoutedCommand MoveToBack = new RoutedCommand();
        public static readonly RoutedCommand MoveForward = new RoutedCommand();
        public static readonly RoutedCommand MoveBackward = new RoutedCommand();
        public static readonly RoutedCommand ArrangeHorizontallyCentered = new RoutedCommand();
        public static readonly RoutedCommand ArrangeHorizontallyRight = new RoutedCommand();
        public static readonly RoutedCommand ArrangeHorizontallyLeft = new RoutedCommand();
        public static readonly RoutedCommand ArrangeVerticallyTop = new RoutedCommand();
        public static readonly RoutedCommand ArrangeVerticallyBottom = new RoutedCommand();
        #endregion
        }
    }
