using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Lanbero.Library;

namespace Lanbero.RobotManager {
    /// <summary>
    /// The base of the view models of the tray icon and the WebGUI: property change notification
    /// and the name a view shows for the view model. Namespace Lanbero.RobotManager so that both
    /// (namespaces below it) see it without a using.
    /// </summary>
    public abstract class ViewModelBase : MVVMFramework.NotifyingObject {
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// A base class for viewmodels.
    /// </summary>
    /// <typeparam name="TModel">The type of the view model's underlying model.</typeparam>
    public abstract class ViewModelBase<TModel> : ViewModelBase
      where TModel : class {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase{TModel}"/> class.
        /// </summary>
        public ViewModelBase() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase{TModel}"/> class.
        /// </summary>
        /// <param name="model">The underlying model of this viewmodel.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ViewModelBase(TModel model) {
            Model = model;
            BuildUp();
        }

        /// <seealso cref="ViewModelBase.OnDispose"/>
        protected virtual void OnDispose() {
            TearDown();
        }

        /// <summary>
        /// Called when [build up].
        /// </summary>
        protected virtual void BuildUp() {
        }

        /// <summary>
        /// Called when [tear down].
        /// </summary>
        protected virtual void TearDown() {
        }

        /// <summary>
        /// Called when [model changed].
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected virtual void OnModelChanged(TModel oldValue, TModel newValue) {
            var c1 = oldValue as INotifyPropertyChanged;
            if(c1 != null)
                c1.PropertyChanged -= OnModelPropertyChanged;
            var c2 = newValue as INotifyPropertyChanged;
            if(c2 != null)
                c2.PropertyChanged += OnModelPropertyChanged;

            var handler = ModelChanged;
            if(handler != null)
                handler(this, new NewOldValueEventArgs<TModel>(oldValue, newValue));

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Called when [PropertyChanged] from the model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        /// <summary>
        /// Gets/sets the underlying model of this viewmodel.
        /// </summary>
        public virtual TModel Model {
            get { return _Model; }
            set {
                if(value == _Model)
                    return;
                var oldValue = Model;
                _Model = value;
                OnModelChanged(oldValue, value);
                OnPropertyChanged("Model");
            }
        }
        private TModel _Model;

        /// <summary>
        /// Occurs, when the underlying model has changed.
        /// </summary>
        protected event EventHandler<NewOldValueEventArgs<TModel>> ModelChanged;
    }
}
