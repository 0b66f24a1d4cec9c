/*
 * Text label viewmodel that keeps its right edge or centre in place when its text, and so its
 * width, changes. Setting Text pushes an undo step, notifies, and stores X plus ActualWidth as the
 * old right edge. A later ActualWidth assignment then moves X back by the width growth for Right
 * alignment, or by half of it for Center.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class StaticTextLabelViewmodel : BasicTextLabelViewmodel
    {
        protected string _Text;

        public StaticTextLabelViewmodel()
        {
            IsMoveable = true;
            IsResizable = true;
            IsZIndexChangeable = true;
            OldRightValueOnTextChange = null;
        }

        public Double? OldRightValueOnTextChange { get; set; }

        [DataMember]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (value != _Text)
                {
                    RaiseDoHistoryPush();
                    _Text = value;
                    OnPropertyChanged("Text");
                    // Stored after the notification. The ActualWidth setter reads it once and then
                    // clears it, so only the next width change is measured against it.
                    OldRightValueOnTextChange = X + ActualWidth;
                }
            }
        }

        [DataMember]
        public override Double ActualWidth
        {
            get
            {
                return base.ActualWidth;
            }
            set
            {
                base.ActualWidth = value;

                if (Alignment == "Right" && OldRightValueOnTextChange != null)
                {
                    // Example: X 10 and old right 60, with a new width of 70, gives X = 10 - 20 =
                    // -10, so the right edge stays at 60.
                    X = (X - (X + ActualWidth - OldRightValueOnTextChange.Value));
                }

                if (Alignment == "Center" && OldRightValueOnTextChange != null)
                {
                    // Same example centred: X = 10 - 20 / 2 = 0, and the centre stays at 35.
                    X = (X - (X + ActualWidth - OldRightValueOnTextChange.Value) / 2.0);
                }

                OldRightValueOnTextChange = null;
            }
        }
    }
}
