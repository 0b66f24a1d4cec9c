/*
 * Image label item. The picture's bytes are kept in the item (and so in the label file), read from
 * Filename when that names an existing file; Image is the picture as a bitmap for the view.
 */
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

namespace Lanbero.LabelEditor.Viewmodel
{
    [DataContract]
    public class ImageItemViewmodel : DesignerItemViewmodel
    {
        /// <summary>
        /// Holds the last path that was set, even when no file was found there.
        /// </summary>
        private string _Filename;
        private double _Opacity;
        private byte[] _ImageData;
        /// <summary>
        /// Decoded lazily from _ImageData and cleared whenever new bytes arrive.
        /// </summary>
        private Bitmap _Image;

        /// <summary>
        /// Opacity starts at 0 until it is set or read from a label file.
        /// </summary>
        public ImageItemViewmodel()
        {
            IsMoveable = true;
            IsResizable = true;
            IsZIndexChangeable = true;
        }

        [DataMember]
        public string Filename
        {
            get { return _Filename; }
            set
            {
                // An equal value returns before the history push, so setting the same path again
                // adds no undo entry and reads no file.
                if (value == _Filename)
                    return;
                RaiseDoHistoryPush();
                _Filename = value;
                // A path with no file leaves the previous bytes in place, so the item keeps
                // showing the old picture.
                if (File.Exists(value))
                    ImageData = File.ReadAllBytes(value);
                OnPropertyChanged("Filename");
            }
        }

        [DataMember]
        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                if (value == _Opacity)
                    return;
                RaiseDoHistoryPush();
                _Opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// DataContractSerializer sets members in alphabetical order by default, so stored bytes
        /// are set after Filename and replace any file read during loading.
        /// </summary>
        [DataMember]
        public byte[] ImageData
        {
            get { return _ImageData; }
            set
            {
                // Clearing the cached bitmap makes the next read of Image decode these bytes.
                _ImageData = value;
                _Image = null;
                OnPropertyChanged("ImageData");
                OnPropertyChanged("Image");
            }
        }

        public Bitmap Image
        {
            get
            {
                // Image returns null while there are no bytes, and a decoded bitmap is reused
                // until ImageData changes.
                if (_Image == null && _ImageData != null)
                    _Image = new Bitmap(new MemoryStream(_ImageData));
                return _Image;
            }
        }
    }
}
