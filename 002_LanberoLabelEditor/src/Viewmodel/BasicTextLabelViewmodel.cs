/*
 * Holds the text formatting of one label item (font size, family, style, weight, decorations,
 * color and alignment) and makes it serializable through data contracts. Every property setter
 * does the same thing. It ignores an assignment equal to the current value, calls
 * RaiseDoHistoryPush from the base class while the field still holds the old value, then stores
 * the new value and raises OnPropertyChanged with the property's name. A real change therefore
 * both records history and notifies bindings, while a repeated identical assignment does neither.
 */
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    /// <summary>
    /// DataContractSerializer does not run the constructor when it reads this type, so a
    /// deserialized item gets only the members present in the stream, not the defaults set below.
    /// </summary>
    [DataContract]
    public class BasicTextLabelViewmodel : DesignerItemViewmodel
    {
        #region Private Data Fields

        private double _FontSize;
        private string _FontFamily;
        private string _FontStyle;
        private string _FontWeight;
        private string _Foreground;
        private string _Alignment;
        private string _TextDecorations;

        #endregion

        #region Construction

        public BasicTextLabelViewmodel() : base()
        {
            IsMoveable = true;
            IsResizable = true;
            IsZIndexChangeable = true;
            // These go through the properties rather than the fields, so each one raises a history
            // push and a change notification whenever the value differs from the field's initial
            // null.
            Alignment = "Left";
            TextDecorations = "";
        }

        #endregion
        #region Public Properties

        [DataMember]
        public double FontSize
        {
            get { return _FontSize; }
            set
            {
                // This is an exact double comparison, so any different value, however small the
                // difference, counts as a change and adds a history entry.
                if (value != _FontSize)
                {
                    // The push is called before the field is overwritten, so anything it captures
                    // still sees the previous size.
                    RaiseDoHistoryPush();
                    _FontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        }

        [DataMember]
        public string FontFamily
        {
            get { return _FontFamily; }
            set
            {
                if (value != _FontFamily)
                {
                    RaiseDoHistoryPush();
                    _FontFamily = value;
                    OnPropertyChanged("FontFamily");

                }
            }
        }

        [DataMember]
        public string FontStyle
        {
            get { return _FontStyle; }
            set
            {
                if (value != _FontStyle)
                {
                    RaiseDoHistoryPush();
                    _FontStyle = value;
                    OnPropertyChanged("FontStyle");

                }
            }
        }

        [DataMember]
        public string FontWeight
        {
            get { return _FontWeight; }
            set
            {
                if (value != _FontWeight)
                {
                    RaiseDoHistoryPush();
                    _FontWeight = value;
                    OnPropertyChanged("FontWeight");

                }
            }
        }

        [DataMember]
        public string TextDecorations
        {
            get { return _TextDecorations; }
            set
            {
                if (value != _TextDecorations)
                {
                    RaiseDoHistoryPush();
                    _TextDecorations = value;
                    OnPropertyChanged("TextDecorations");
                }
            }
        }

        [DataMember]
        public string Foreground
        {
            get { return _Foreground; }
            set
            {
                if (value != _Foreground)
                {
                    RaiseDoHistoryPush();
                    _Foreground = value;
                    OnPropertyChanged("Foreground");
                }
            }
        }
        
        [DataMember]
        public string Alignment
        {
            get { return _Alignment; }
            set
            {
                if (value != _Alignment)
                {
                    RaiseDoHistoryPush();
                    _Alignment = value;
                    OnPropertyChanged("Alignment");
                }
            }
        }

        #endregion
    } 

}
