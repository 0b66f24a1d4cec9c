/*
 * Viewmodel of the editor's main window. It owns the one designer canvas viewmodel (design mode,
 * fed with the application's dynamic fields and tables) and registers it as the application
 * resource "DesignerCanvasViewmodel", so the command bindings, the Add buttons and LabelFileIO all
 * work on the same items. It also holds the label size and the label file viewmodel.
 */
using System.ComponentModel;
using System.Windows;

namespace Lanbero.LabelEditor.Viewmodel
{
    public class MainWindowViewmodel : INotifyPropertyChanged
    {
        private readonly DesignerCanvasViewmodel _designerCanvasViewmodel;
        private readonly LabelFileViewmodel _labelFileViewmodel;
        private double _LabelWidth;
        private double _LabelHeight;

        public MainWindowViewmodel()
        {
            _designerCanvasViewmodel = new DesignerCanvasViewmodel(PropertyItem.ItemsList, PropertyTableItem.TableItemsList, ViewmodelUsingMode.DesignMode);
            Application.Current.Resources["DesignerCanvasViewmodel"] = _designerCanvasViewmodel;
            _labelFileViewmodel = new LabelFileViewmodel(this, _designerCanvasViewmodel);
            SetSize(400, 400);
        }

        public DesignerCanvasViewmodel designerCanvasViewmodel
        {
            get { return _designerCanvasViewmodel; }
        }

        public LabelFileViewmodel labelFileViewmodel
        {
            get { return _labelFileViewmodel; }
        }

        /// <summary>Label width in points (400 = 12 cm).</summary>
        public double LabelWidth
        {
            get { return _LabelWidth; }
            set
            {
                if (value == _LabelWidth)
                    return;
                _LabelWidth = value;
                OnPropertyChanged("LabelWidth");
            }
        }

        /// <summary>Label height in points.</summary>
        public double LabelHeight
        {
            get { return _LabelHeight; }
            set
            {
                if (value == _LabelHeight)
                    return;
                _LabelHeight = value;
                OnPropertyChanged("LabelHeight");
            }
        }

        public void SetSize(double width, double height)
        {
            LabelWidth = width;
            LabelHeight = height;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
