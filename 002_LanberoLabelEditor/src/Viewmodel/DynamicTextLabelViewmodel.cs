/*
 * Text label whose text is filled in from a dynamic field (PropertyItem) when a label is rendered
 * for a medium. In the editor it shows the field's description. It keeps the text formatting and
 * anchoring of a static text.
 */
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class DynamicTextLabelViewmodel : StaticTextLabelViewmodel
    {
        private PropertyItem _PropertyType;

        public DynamicTextLabelViewmodel()
        {
        }

        public DynamicTextLabelViewmodel(PropertyItem thisType)
        {
            PropertyType = thisType;
            Text = thisType.Description;
        }

        [DataMember]
        public PropertyItem PropertyType
        {
            get { return _PropertyType; }
            set
            {
                if (value == _PropertyType)
                    return;
                RaiseDoHistoryPush();
                _PropertyType = value;
                OnPropertyChanged("PropertyType");
                // The editor shows the field by its description (a rendered label by its value);
                // set with the field, it is part of the same history entry.
                if (value != null)
                {
                    _Text = value.Description;
                    OnPropertyChanged("Text");
                }
            }
        }
    }
}
