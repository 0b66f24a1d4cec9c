/*
 * The label's background picture: an image item that always lies at the bottom (ZIndex 0) and
 * covers the label; there is at most one.
 */
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class BackgroundImageViewmodel : ImageItemViewmodel
    {
        public BackgroundImageViewmodel()
        {
            IsMoveable = false;
            IsResizable = false;
            IsZIndexChangeable = false;
        }
    }
}
