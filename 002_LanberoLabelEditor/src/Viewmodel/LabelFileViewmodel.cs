/*
 * The label template being edited: whether one is open, its file name and kind, and whether it has
 * unsaved changes (the canvas viewmodel's IsChanged). New, Load, Save and Close move the canvas
 * items to and from LabelFileIO and keep the label size in the main window viewmodel.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Lanbero.LabelEditor.Code;

namespace Lanbero.LabelEditor.Viewmodel
{
    public class LabelFileViewmodel : INotifyPropertyChanged
    {
        private readonly MainWindowViewmodel _mainWindowViewmodel;
        private readonly DesignerCanvasViewmodel _designerCanvasViewmodel;
        private bool _IsFileOpen;
        private string _Filename = string.Empty;
        private EditedLabelType _EditedLabelType;

        public LabelFileViewmodel(MainWindowViewmodel mainWindowViewmodel, DesignerCanvasViewmodel designerCanvasViewmodel)
        {
            _mainWindowViewmodel = mainWindowViewmodel;
            _designerCanvasViewmodel = designerCanvasViewmodel;
            _designerCanvasViewmodel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsChanged")
                    OnPropertyChanged("IsFileChanged");
            };
            // A new label size (the size window) is a change too. New and Load set the size before
            // they mark the label unchanged.
            _mainWindowViewmodel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "LabelWidth" || e.PropertyName == "LabelHeight")
                    _designerCanvasViewmodel.IsChanged = true;
            };
        }

        #region Properties

        public bool IsFileOpen
        {
            get { return _IsFileOpen; }
            private set
            {
                if (value == _IsFileOpen)
                    return;
                _IsFileOpen = value;
                OnPropertyChanged("IsFileOpen");
                OnPropertyChanged("IsFileChanged");
            }
        }

        /// <summary>True when an open label has changes that are not saved.</summary>
        public bool IsFileChanged
        {
            get { return IsFileOpen && _designerCanvasViewmodel.IsChanged; }
        }

        /// <summary>Path of the label file; empty for a new label not saved yet.</summary>
        public string Filename
        {
            get { return _Filename; }
            private set
            {
                if (value == _Filename)
                    return;
                _Filename = value;
                OnPropertyChanged("Filename");
            }
        }

        public EditedLabelType EditedLabelType
        {
            get { return _EditedLabelType; }
            private set
            {
                if (value == _EditedLabelType)
                    return;
                _EditedLabelType = value;
                OnPropertyChanged("EditedLabelType");
            }
        }

        #endregion

        #region File handling

        public void NewCDLabel()
        {
            New(EditedLabelType.CDLabel);
        }

        public void NewPasswordPrintoutLabel()
        {
            New(EditedLabelType.PasswordPrintoutLabel);
        }

        private void New(EditedLabelType labelType)
        {
            LabelFileIO.Close();
            ClearCanvas();
            LabelFileIO.New();
            Opened(labelType, string.Empty);
        }

        /// <summary>
        /// Opens a label file: its items go onto the canvas and its size into the main window
        /// viewmodel. Throws when the file does not exist or is no label package.
        /// </summary>
        public void Load(string filename)
        {
            LabelFileIO.Close();
            // The fields and tables are freed first: LabelFileIO marks those the file uses.
            ClearCanvas();
            LabelFileObject labelFileObject = LabelFileIO.Load(filename);
            if (labelFileObject == null)
                throw new FileNotFoundException("Label template file not found.", filename);

            foreach (DesignerItemViewmodel item in labelFileObject.ViewmodelList.OrderBy(i => i.ZIndex))
            {
                _designerCanvasViewmodel.AddLoadedItem(item);
            }
            _mainWindowViewmodel.SetSize(labelFileObject.LabelWidth, labelFileObject.LabelHeight);
            Opened(labelFileObject.EditedLabelType, labelFileObject.Filename);
        }

        /// <summary>Saves the label under its file name.</summary>
        public void Save()
        {
            Save(Filename);
        }

        /// <summary>Saves the canvas items and the label size to the file, which becomes the label's file name.</summary>
        public void Save(string filename)
        {
            LabelFileObject labelFileObject = new LabelFileObject(_mainWindowViewmodel.LabelWidth, _mainWindowViewmodel.LabelHeight);
            foreach (DesignerItemViewmodel item in _designerCanvasViewmodel.DesignerItemViewmodels)
            {
                labelFileObject.AddViewmodel(item);
            }
            labelFileObject.EditedLabelType = EditedLabelType;
            labelFileObject.SetFilename(filename);

            LabelFileIO.Save(labelFileObject);

            Filename = filename;
            _designerCanvasViewmodel.IsChanged = false;
            OnPropertyChanged("IsFileChanged");
        }

        public void Close()
        {
            LabelFileIO.Close();
            ClearCanvas();
            EditedLabelType = EditedLabelType.None;
            Filename = string.Empty;
            IsFileOpen = false;
        }

        private void ClearCanvas()
        {
            _designerCanvasViewmodel.ClearViewmodelList();
            foreach (PropertyItem field in _designerCanvasViewmodel.PropertyItems)
                field.IsUsed = false;
            foreach (PropertyTableItem table in _designerCanvasViewmodel.PropertyTableItems)
                table.IsUsed = false;
            _designerCanvasViewmodel.IsChanged = false;
        }

        private void Opened(EditedLabelType labelType, string filename)
        {
            EditedLabelType = labelType;
            Filename = filename;
            _designerCanvasViewmodel.IsChanged = false;
            IsFileOpen = true;
            OnPropertyChanged("IsFileChanged");
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
