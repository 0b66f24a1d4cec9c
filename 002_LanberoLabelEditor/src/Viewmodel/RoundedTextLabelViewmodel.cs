/*
 * Circular text label whose width, height and radius describe one circle. Width and Height both
 * set the side to the new value and Radius to half of it, and Radius writes twice its value back
 * through Width. X and Y move together and grow or shrink the circle by twice the shift, so its
 * centre stays put. These members hide rather than override the base ones, so only code that holds
 * the object as this type reaches them.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    /// <summary>
    /// This is a derivation of a text label, that should be rotated within a circle
    /// </summary>
    [DataContract]
    public class RoundedTextLabelViewmodel : StaticTextLabelViewmodel
    {
        Double _Radius;        
        Double _Angle;
        TextFlowDirection _TextFlowDirection;

        public RoundedTextLabelViewmodel()
        {
            IsMoveable = false;
            IsResizable = true;
            IsZIndexChangeable = true;
            // Left alignment means the inherited ActualWidth setter never shifts X for this label.
            Alignment = "Left";
            TextDecorations = "";
        }


        [DataMember]
        public Double Radius
        {
            get { return _Radius; }
            set
            {
                if (_Radius != value)
                {
                    _Radius = value;
                    // Set directly, for example from 50 to 60, this goes through the Width setter:
                    // the size goes from 100 to 120, the nested Radius call stops because it
                    // already equals 60, and X and Y each move by -10. When Width or Height calls
                    // this, the sizes already match, so these lines do nothing.
                    Width = value * 2.0;
                    Height = value * 2.0;
                    OnPropertyChanged("Radius");
                }
            }
        }

        public new Double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                if (value != base.Width)
                {
                    Double diff = Double.IsNaN(base.Width) ? 0 : ((Double)base.Width - value);
                    base.Width = value;
                    base.Height = value;
                    Radius = value / 2.0;

                    // diff is the old size minus the new one, and moving by half of it keeps the
                    // centre. Example: 100 to 80 gives diff 20, so X and Y each move by 10. base.X
                    // is used so the diagonal X setter below does not run.
                    base.X = X + diff / 2.0;
                    base.Y = Y + diff / 2.0;
                }
            }
        }

        public new Double Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (value != base.Height)
                {
                    Double diff = Double.IsNaN(base.Height) ? 0 : ((Double)base.Height - value);
                    base.Width = value;
                    base.Height = value;
                    Radius = value / 2.0;

                    base.X = X + diff / 2.0;
                    base.Y = Y + diff / 2.0;
                }
            }
        }

        public new Double X
        {
            get
            {
                return base.X;
            }
            set
            {
                if (value != base.X)
                {
                    Double diff = base.X - value;
                    base.X = value;
                    // Y gets the same value, so the corner stays on the diagonal X = Y. Example: X
                    // from 20 to 15 gives diff 5, the size goes from 100 to 110 and Radius from 50
                    // to 55, and with X equal to Y the centre stays at 70.
                    base.Y = value;
                    base.Width = base.Width + diff * 2.0;
                    base.Height = base.Height + diff * 2.0;
                    // Radius writes Width again through the Width setter, which does nothing while
                    // Radius equals half the size.
                    Radius = Radius + diff;
                }
            }
        }

        public new Double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                if (value != base.Y)
                {
                    Double diff = base.Y - value;
                    base.Y = value;
                    // Mirror of the X setter, with X following Y.
                    base.X = value;
                    base.Width = base.Width + diff * 2.0;
                    base.Height = base.Height + diff * 2.0;
                    Radius = Radius + diff;
                }
            }
        }

        [DataMember]
        public Double Angle
        {
            get { return _Angle; }
            set
            {
                if (_Angle != value)
                {
                    _Angle = value;
                    // Only notifies. Unlike Text, no undo step is pushed.
                    OnPropertyChanged("Angle");
                    
                }
            }
        }

        [DataMember]
        public TextFlowDirection TextFlowDirection
        {
            get { return _TextFlowDirection; }
            set
            {
                if (_TextFlowDirection != value)
                {
                    _TextFlowDirection = value;
                    OnPropertyChanged("TextFlowDirection");                    
                }
            }
        }

    }
}
