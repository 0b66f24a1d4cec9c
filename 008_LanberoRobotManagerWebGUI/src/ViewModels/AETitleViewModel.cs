/*
 * Wraps an AETitle entity for the UI and tracks whether it is assigned to a client. Two flags
 * report assignment and always hold opposite values: listening to the entity's PropertyChanged
 * updates them when Client changes, and switching to unassigned clears the entity's Client. A
 * separate edit mode switches between two sets of controls, shown through two visibility
 * properties.
 */
using System.ComponentModel;
using System.Windows;
using Lanbero.RobotManager.WebGUI.Code;
using MVVMFramework.Command;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    /// <summary>
    /// Exposes an AETitle entity and its assignment to a client
    /// </summary>
    public class AETitleViewModel : GenericSelectorItemViewModel<AETitle>
    {
        /// <summary>
        /// Holds the most recent non-null client of the entity; clearing the assignment leaves it
        /// unchanged, because the change handler copies only non-null values.
        /// </summary>
        private Client LastSelectedClient { get; set; }

/// <summary>
        /// Initializes a new instance of the <see cref="AETitleViewModel" /> class.
        /// </summary>
        /// <param name="model">Underlying entity.</param>
        public AETitleViewModel(AETitle model)
            : base(model)
        {
            this.EnvironmentViewModel = EnvironmentViewModel.GetInstance();
            IsEnabled = true;
            LastSelectedClient = model.Client;
            // IsEditing already holds false here, so its setter does nothing, and the two
            // visibilities are set directly to match the non-editing state.
            IsEditing = false;
            EditControlsVisibility = Visibility.Collapsed;
            StaticControlsVisibility = Visibility.Visible;
            IsAssignedToClient = model.Client != null;
            IsNotAssignedToClient = model.Client == null;
            model.PropertyChanged += ModelPropertyChanged;
        }

        /// <summary>
        /// Reacts only to a change of Client and refreshes both assignment flags from the entity's
        /// current value; other property names are ignored.
        /// </summary>
        void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Client":
                    IsAssignedToClient = Model.Client != null;
                    IsNotAssignedToClient = Model.Client == null;
                    if (Model.Client != null)
                    {
                        LastSelectedClient = Model.Client;
                    }
                    break;
            }
        }

        #region Properties

        public EnvironmentViewModel EnvironmentViewModel { get; private set; }

        bool _IsEditing;
        /// <summary>
        /// Changing the mode also flips both visibilities, so edit and static controls are never
        /// shown at the same time.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return _IsEditing;
            }
            set
            {
                if (value != _IsEditing)
                {
                    _IsEditing = value;
                    OnPropertyChanged("IsEditing");
                    EditControlsVisibility = value ? Visibility.Visible : Visibility.Collapsed;
                    StaticControlsVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        Visibility _EditControlsVisibility;
        public Visibility EditControlsVisibility
        {
            get
            {
                return _EditControlsVisibility;
            }
            private set
            {
                if (value != _EditControlsVisibility)
                {
                    _EditControlsVisibility = value;
                    OnPropertyChanged("EditControlsVisibility");
                }
            }
        }

        Visibility _StaticControlsVisibility;
        public Visibility StaticControlsVisibility
        {
            get
            {
                return _StaticControlsVisibility;
            }
            private set
            {
                if (value != _StaticControlsVisibility)
                {
                    _StaticControlsVisibility = value;
                    OnPropertyChanged("StaticControlsVisibility");
                }
            }
        }

        DelegateCommand _EditCommand;
        public DelegateCommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    // Can run only while not editing; running it shows the edit controls through
                    // the IsEditing setter.
                    _EditCommand = new DelegateCommand(() =>
                    {
                        IsEditing = true;
                    }, () => !IsEditing);
                }

                return _EditCommand;
            }
        }

        bool _IsAssignedToClient;
        /// <summary>
        /// The two flags mirror each other: each setter writes the negation into the other, and the
        /// equality check ends the exchange after one round. For example, setting true here sets
        /// the other to false, and that setter writes true back here, which returns at once.
        /// </summary>
        public bool IsAssignedToClient
        {
            get
            {
                return _IsAssignedToClient;
            }
            set
            {
                if (value != _IsAssignedToClient)
                {
                    _IsAssignedToClient = value;
                    OnPropertyChanged("IsAssignedToClient");
                    IsNotAssignedToClient = !value;
                }
            }
        }

        bool _IsNotAssignedToClient;
        public bool IsNotAssignedToClient
        {
            get
            {
                return _IsNotAssignedToClient;
            }
            set
            {
                if (value != _IsNotAssignedToClient)
                {
                    _IsNotAssignedToClient = value;
                    OnPropertyChanged("IsNotAssignedToClient");
                    IsAssignedToClient = !value;

                    // The negated value written from IsAssignedToClient also reaches this point,
                    // so setting IsAssignedToClient to false detaches the entity's client as well.
                    if (value && Model.Client != null)
                    {
                        Model.Client = null;
                    }
                }
            }
        }
        #endregion // Properties
    }
}
