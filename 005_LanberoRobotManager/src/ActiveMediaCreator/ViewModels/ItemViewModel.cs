using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MVVMFramework.Command;
using System.Threading;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using MVVMFramework;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Basisklasse für ein Item, das innerhalb eines <code>TreeViewEx</code> dargestellt werden kann.
    /// </summary>
    public abstract class ItemViewModel : NotifyingObject
    {
        #region Public Static Fields

        /// <summary>
        /// Ein "Dummy"-Item, das nur zur Fülllung der <see cref="Children"/>-Collection benutzt wird, bis möglicherweise 
        /// tatsächliche Kids (Children) gefunden wurden.
        /// <para />
        /// Sobald das erste child Item geladen ist, werden alle Dummy-Items entfernt. 
        /// Sind keine Kids vorhanden, bleibt der Knoten leer und kann nicht expandiert werden.
        /// <b />
        /// Diese Methode macht ein Lazy Loading während der Laufzeit überflüssig, und beschleunigt das initiale 
        /// Laden erheblich.
        /// </summary>
        public static ItemViewModel DummyItem = new PatientItemViewModel();

        #endregion

        #region Private Fields

        /// <summary>
        /// Enthält den nullable IsSelected-Zustand.
        /// </summary>
        private bool? _IsSelected;

        /// <summary>
        /// Enthält den IsExpanded-Zustand.
        /// </summary>
        private bool _IsExpanded;

        /// <summary>
        /// Gibt den Lade-Zustand der Kinder an.
        /// </summary>
        private bool _AreChildrenLoaded;

        /// <summary>
        /// Enthält das Parent-Item oder <code>null</code>, sollte es nicht vorhanden sein.
        /// </summary>
        private ItemViewModel _Parent;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz von der Klasse <see cref="ItemViewModel"/>.
        /// </summary>
        public ItemViewModel()
        {
            this.Children = new ObservableCollection<ItemViewModel>();

            this.Children.CollectionChanged += new NotifyCollectionChangedEventHandler(this.ÓnChildrenCollectionChanged);

            if (ItemViewModel.DummyItem != null)
            {
                this.AreChildrenLoaded = false;

                this.IsExpanded = false;
                this.IsSelected = false;

                // Zusätzliche Children in abgeleiteten Klassen hinzufügen.
                this.InitializeChildrenCollection();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wird aufgerufen, um die Children Collection zu initialisieren.
        /// </summary>
        protected virtual void InitializeChildrenCollection()
        {
        }

        /// <summary>
        /// Wird aufgerufen, sobald Änderungen an der Auflistung der Kinder (<see cref="Children "/>) vorgenommen wurden.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Das <see cref="NotifyCollectionChangedEventArgs"/>, das die Argumente enthält.</param>
        protected virtual void ÓnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var nc in e.NewItems.Cast<ItemViewModel>())
                {
                    if (nc != ItemViewModel.DummyItem)
                    {
                        nc.PropertyChanged += new PropertyChangedEventHandler(this.OnChildPropertyChanged);

                        if (this.IsSelected == true)
                        {
                            nc.IsSelected = true;
                        }
                        else if (this.IsSelected == false)
                        {
                            nc.IsSelected = false;
                        }
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oc in e.OldItems.Cast<ItemViewModel>())
                {
                    if (oc != ItemViewModel.DummyItem)
                    {
                        oc.PropertyChanged -= new PropertyChangedEventHandler(this.OnChildPropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Wird aufgerufen, sobald sich die Eigenschaften dieses Items geändert haben.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Das <see cref="PropertyChangedEventHandler"/>, das die Argumente enthalten.</param>
        protected virtual void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected" && Monitor.TryEnter(this._SelectionLock))
            {
                if (!this.IsSelectingChildren)
                {
                    try
                    {
                        int numSelected = this.Children.Where(c => c.IsSelected == true).Count();
                        int numChildNotSelected = this.Children.Where(c => c.IsSelected == null).Count();

                        if (numSelected == this.Children.Count)
                        {
                            this.IsSelected = true;
                        }
                        else if (numSelected == 0 && numChildNotSelected == 0)
                        {
                            this.IsSelected = false;
                        }
                        else
                        {
                            this.IsSelected = null;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(this._SelectionLock);
                    }
                }
                else
                {
                    Monitor.Exit(this._SelectionLock);
                }
            }
        }

        /// <summary>
        /// Wird aufgerufen, sobald der Knoten ausgeblendet wird.
        /// </summary>
        protected void OnCollapsing()
        {
        }

        /// <summary>
        /// Wird aufgerufen, sobald der Knoten eingeblendet wird.
        /// </summary>
        protected void OnExpanding()
        {
            // Remove Dummy Item.
            this.Children.Remove(ItemViewModel.DummyItem);

            if (!this.AreChildrenLoaded)
            {
                Func<ItemViewModel, List<ItemViewModel>> loadChildrenDelegate = this.LoadChildrenDelegate;

                if (loadChildrenDelegate != null)
                {
                    ThreadPool.QueueUserWorkItem(dummy =>
                        {
                            this.IsLoading = true;

                            try
                            {
                                List<ItemViewModel> children = loadChildrenDelegate(this);
                                Predicate<ItemViewModel> filter = this.Filter;

                                if (filter == null)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() => children.ForEach(child => this.Children.Add(child))));
                                }
                                else
                                {
                                    children.ForEach(child => child.Filter = filter);
                                    Application.Current.Dispatcher.Invoke(new Action(() => 
                                        {
                                            children.FindAll(filter).ForEach(child => this.Children.Add(child));
                                        }));
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.WriteLine(ex);
                            }
                            finally
                            {
                                this.IsLoading = false;
                            }
                        });
                }

                this.AreChildrenLoaded = true;
            }
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Gibt den nullable IsSelected-Zustand zurück bzw. legt diesen fest.
        /// </summary>
        /// <value>Wertet dieser <code>null</code> aus, sind nicht alle Kinder (<see cref="Children"/>) ausgewählt.</value>
        public bool? IsSelected 
        {
            get
            {
                return this._IsSelected;
            }

            set
            {
                if (value != this._IsSelected && Monitor.TryEnter(this._SelectionLock) && !IsSelectingChildren)
                {
                    this.IsSelectingChildren = true;

                    try
                    {
                        this._IsSelected = value;
                    
                        this.OnPropertyChanged("IsSelected");

                        if (value.HasValue)
                        {
                            if (value.Value)
                            {
                                // Alle children auf selected setzen.
                                this.Children.ToList<ItemViewModel>().ForEach(c => c.IsSelected = true);
                            }
                            else
                            {
                                // Alle children auf nicht selected setzen.
                                this.Children.ToList<ItemViewModel>().ForEach(c => c.IsSelected = false);
                            }
                        }
                    }
                    finally
                    {
                        this.IsSelectingChildren = false;
                        Monitor.Exit(this._SelectionLock);
                    }
                }
            }
        }

        /// <summary>
        /// Gibt den IsExpanded-Zustand zurück bzw. legt diesen fest.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this._IsExpanded;
            }

            set
            {
                if (value != this._IsExpanded)
                {
                    if (value)
                    {
                        this.OnExpanding();
                    }
                    else
                    {
                        this.OnCollapsing();
                    }

                    this._IsExpanded = value;

                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Gibt den Ladezustand der Child-Items zurück.
        /// </summary>
        public bool AreChildrenLoaded
        {
            get
            {
                return this._AreChildrenLoaded;
            }

            private set
            {
                if (value != this._AreChildrenLoaded)
                {
                    this._AreChildrenLoaded = value;

                    this.OnPropertyChanged("AreChildrenLoaded");
                }
            }
        }

        /// <summary>
        /// Gibt einen Wert zurück, der angibt, ob sich dieses Item gerade im Ladezustand befindet, bzw.
        /// legt diesen Wert fest.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this._IsLoading;
            }

            set
            {
                if (value != this._IsLoading)
                {
                    this._IsLoading = value;

                    this.OnPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Gibt die Liste der Kinder (Child <see cref="ItemViewModel"/>s) zurück, oder legt diese fest.
        /// </summary>
        public ObservableCollection<ItemViewModel> Children
        {
            get;
            set;
        }

        /// <summary>
        /// Gibt das Parent-Item zurück oder legt dieses fest.
        /// </summary>
        /// <value>Ist dieser Wert <code>null</code>, ist kein Parent-Item vorhanden.</value>
        protected ItemViewModel Parent
        {
            get
            {
                return this._Parent;
            }

            set
            {
                if (value != this._Parent)
                {
                    if (value != null)
                    {
                        this.IsSelected = value.IsSelected;
                    }

                    this._Parent = value;
                }
            }
        }

        /// <summary>
        /// Gibt das Delegate zurück oder legt dieses fest, mit dem die Kinder des Items bei Bedarf geladen werden
        /// sollen.
        /// </summary>
        public Func<ItemViewModel, List<ItemViewModel>> LoadChildrenDelegate
        {
            get;
            set;
        }

        public Predicate<ItemViewModel> Filter
        {
            get;
            set;
        }
        
        public StationsList Sources
        {
            get
            {
                return this._Source;
            }
            
            set
            {
                if (value != this._Source)
                {
                    this._Source = value;
                    this.OnPropertyChanged("Sources");
                }
            }
        }

        #region Commands
        public DelegateCommand ToggleSelectionStateCommand
        {
            get
            {
                if (_ToggleSelectionStateCommand == null)
                {
                    _ToggleSelectionStateCommand = new DelegateCommand(delegate() 
                    {
                        this.IsSelected = (this.IsSelected == null ? null : (bool?)!(bool)this.IsSelected);
                    },
                        () =>
                        {
                            return true;
                        });
                }
                return this._ToggleSelectionStateCommand;
            }
        }       
        #endregion




        #endregion
        
        #region Private Properties
        
        #region Selection

        private object _SelectionLock = new object();
        
        private bool IsSelectingChildren { get; set; }
        #endregion
        
        #region Commands
        private DelegateCommand _ToggleSelectionStateCommand;

        #endregion
        
        private StationsList _Source =  new StationsList();

        private bool _IsLoading;
        #endregion
    }
}
