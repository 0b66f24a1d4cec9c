/*
 * Line label item: a horizontal line across the item's width, with a colour ("#AARRGGBB") and a
 * thickness.
 */
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class LineItemViewmodel : DesignerItemViewmodel
    {
        private string _Stroke;
        private double _StrokeThickness;

        /// <summary>
        /// Lets the canvas move, resize and restack the line.
        /// </summary>
        public LineItemViewmodel()
        {
            IsMoveable = true;
            IsResizable = true;
            IsZIndexChangeable = true;
        }

        [DataMember]
        public string Stroke
        {
            get { return _Stroke; }
            set
            {
                // An equal value returns early, so no empty undo step is pushed. The push happens
                // before the assignment, so the snapshot holds the old colour.
                if (value == _Stroke)
                    return;
                RaiseDoHistoryPush();
                _Stroke = value;
                OnPropertyChanged("Stroke");
            }
        }

        [DataMember]
        public double StrokeThickness
        {
            get { return _StrokeThickness; }
            set
            {
                // The comparison is exact, so any different double, however close, counts as a
                // change and pushes history.
                if (value == _StrokeThickness)
                    return;
                RaiseDoHistoryPush();
                _StrokeThickness = value;
                OnPropertyChanged("StrokeThickness");
            }
        }
    }
}
