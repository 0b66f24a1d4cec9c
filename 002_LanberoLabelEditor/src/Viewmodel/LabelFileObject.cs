/*
 * Keeps everything a saved label consists of: its width and height, file version, label type, file
 * name, the designer items and the names of attached files. Both constructors call
 * InitializeObjects first, so the two lists always exist before AddViewmodel, AddFile or Clear
 * touch them. Filename and LabelFileVersion have private setters and change only through
 * SetFilename, SetLabelFileVersion and Clear. Clear empties the existing lists in place and
 * applies its own defaults, not the constructor's.
 */
using log4net;
using System.Collections.Generic;

namespace Lanbero.LabelEditor.Viewmodel
{
    public class LabelFileObject
    {
        #region Private Data

        /// <summary>
        /// Every newly constructed object gets this version, but Clear sets 1, so a cleared object
        /// reports 1 until SetLabelFileVersion is called.
        /// </summary>
        private const int ActualLabelFileVersion = 2;

        private List<DesignerItemViewmodel> _ViewmodelList;

        private string _Filename;

        private EditedLabelType _EditedLabelType;

        private int _LabelFileVersion;

        private double _LabelWidth;
        private double _LabelHeight;

        private List<string> _Files;

        private ILog Logger = LogManager.GetLogger(typeof(LabelFileObject));

        #endregion

        #region Private Methods

        private void InitializeObjects()
        {
            _LabelFileVersion = ActualLabelFileVersion;
            _Files = new List<string>();
            _ViewmodelList = new List<DesignerItemViewmodel>();
        }

        #endregion
        #region Construction

        public LabelFileObject(double labelWidth, double labelHeight)
        {
            InitializeObjects();

            _LabelWidth = labelWidth;
            _LabelHeight = labelHeight;
        }

        public LabelFileObject()
        {
            InitializeObjects();

            // The parameterless constructor leaves the size at 0 by 0, whereas Clear uses 400 by
            // 400.
            _LabelWidth = 0;
            _LabelHeight = 0;
        }


        #endregion
        #region Public Methods

        public void AddViewmodel(DesignerItemViewmodel viewModel)
        {
            ViewmodelList.Add(viewModel);
        }

        public void Clear()
        {
            // The lists are emptied rather than replaced, so a caller still holding the list from
            // ViewmodelList or Files sees it empty too.
            Files.Clear();
            ViewmodelList.Clear();
            EditedLabelType = EditedLabelType.None;

            Filename = "";
            LabelFileVersion = 1;

            LabelHeight = 400;
            LabelWidth = 400;
        }


        public void SetLabelFileVersion(int version)
        {
            LabelFileVersion = version;
        }

        public void SetFilename(string filename)
        {
            Filename = filename;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The property has only a getter, but the returned list is the live internal one, so
        /// callers can add or remove items on it directly as well as through AddViewmodel.
        /// </summary>
        public List<DesignerItemViewmodel> ViewmodelList { get { return _ViewmodelList; } }

        public string Filename { get { return _Filename; } private set { _Filename = value; } }
        public List<string> Files { get { return _Files; } private set { _Files = value; } }

        public EditedLabelType EditedLabelType
        {
            get { return _EditedLabelType; }
            set
            {
                if (value != _EditedLabelType)
                {
                    _EditedLabelType = value;
                }
            }
        }

        public int LabelFileVersion
        {
            get { return _LabelFileVersion; }
            private set
            {
                if (value != _LabelFileVersion)
                {
                    _LabelFileVersion = value;
                }
            }
        }

        #region Image Properties

        public double LabelWidth
        {
            get { return _LabelWidth; }
            set
            {
                if (value != _LabelWidth)
                {
                    _LabelWidth = value;
                }
            }
        }

        public double LabelHeight
        {
            get { return _LabelHeight; }
            set
            {
                if (value != _LabelHeight)
                {
                    _LabelHeight = value;
                }
            }
        }

        #endregion
    
        public void AddFile(string Filename)
        {
            // The file name is logged before and after the add and stored as given, with no check
            // for null or duplicates, so the same file can appear twice.
            Logger.Debug(string.Format("Adding existing file to label template file: {0}", Filename));

            Files.Add(Filename);

            Logger.Debug(string.Format("File added to label template file: {0}", Filename));
        }
        #endregion
    }
}
