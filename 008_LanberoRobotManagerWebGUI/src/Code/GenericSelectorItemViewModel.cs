/*
 * A list item that wraps one model for a selector (list or combo box) and can be enabled or
 * disabled.
 */
namespace Lanbero.RobotManager.WebGUI.Code
{
    public class GenericSelectorItemViewModel<T> : ViewModelBase<T> where T : class
    {
        private bool _IsEnabled;

        public GenericSelectorItemViewModel(T model)
            : base(model)
        {
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (value != _IsEnabled)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
    }
}
