/*
 * Holds one active network connection for display: caller and called titles, remote host, local
 * port and association count, each raising a change notification only when its value actually
 * differs. Setting CallingAE or RemoteHost rebuilds Title as caller@host, so Title follows the
 * latest of the two whichever is set first. CalledAE, LocalPort and the count never touch Title.
 */
using Lanbero.Library;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class ActiveConnectionViewModel : ViewModelBase
    {
        #region CallingAE 
        private string _CallingAE;
        public string CallingAE
        {
            get
            {
                return _CallingAE;
            }
            set
            {
                // Plain string equality, so assigning the same text again raises no notification
                // and leaves Title as it is.
                if (value != _CallingAE)
                {
                    _CallingAE = value;
                    OnPropertyChanged("CallingAE");
                    // Runs after the field is stored, so the getter returns the new value; e.g.
                    // CallingAE "CT01" with RemoteHost still null gives "CT01@", since a null
                    // argument formats as empty text.
                    Title = string.Format("{0}@{1}",CallingAE,RemoteHost);
                }
            }
        }
        #endregion

        #region CalledAE 
        private string _CalledAE;
        public string CalledAE
        {
            get
            {
                return _CalledAE;
            }
            set
            {
                if (value != _CalledAE)
                {
                    _CalledAE = value;
                    OnPropertyChanged("CalledAE");
                }
            }
        }
        #endregion

        #region RemoteHost 
        private string _RemoteHost;
        public string RemoteHost
        {
            get
            {
                return _RemoteHost;
            }
            set
            {
                if (value != _RemoteHost)
                {
                    _RemoteHost = value;
                    OnPropertyChanged("RemoteHost");
                    // Mirrors the CallingAE setter; a host set first yields "@host" until the
                    // caller title arrives.
                    Title = string.Format("{0}@{1}", CallingAE, RemoteHost);
                }
            }
        }
        #endregion

        #region LocalPort 
        private int _LocalPort;
        public int LocalPort
        {
            get
            {
                return _LocalPort;
            }
            set
            {
                if (value != _LocalPort)
                {
                    _LocalPort = value;
                    OnPropertyChanged("LocalPort");
                }
            }
        }
        #endregion

        #region ActiveAssociationsCount 
        private int _ActiveAssociationsCount;
        public int ActiveAssociationsCount
        {
            get
            {
                return _ActiveAssociationsCount;
            }
            set
            {
                if (value != _ActiveAssociationsCount)
                {
                    _ActiveAssociationsCount = value;
                    OnPropertyChanged("ActiveAssociationsCount");
                }
            }
        }
        #endregion

        #region Title 
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                // Title is derived; any value assigned from outside is overwritten on the next
                // CallingAE or RemoteHost change.
                if (value != _Title)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        #endregion
    }
}
