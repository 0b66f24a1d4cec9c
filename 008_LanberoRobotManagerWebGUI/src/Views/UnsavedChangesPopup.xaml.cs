/*
 * Routes each button click to the matching action assigned by the host, handing over this popup so
 * that action can work with the instance that raised it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Lanbero.RobotManager.WebGUI.Views {
    /// <summary>
    /// Interaction logic for UnsavedChangesPopup.xaml
    /// </summary>
    public partial class UnsavedChangesPopup : UserControl {
        public UnsavedChangesPopup() {
            InitializeComponent();
        }

        private void SaveButton_Click( object sender, RoutedEventArgs e ) {
            // If no action is assigned, the click does nothing.
            if ( SaveAction != null ) { 
                SaveAction( this ); 
            }
        }

        private void DiscardButton_Click( object sender, RoutedEventArgs e ) {
            if ( DiscardAction != null ) { 
                DiscardAction( this ); 
            }
        }

        /// <summary>
        /// The action is read at click time, so reassigning it changes what later clicks run.
        /// </summary>
        public Action<UnsavedChangesPopup> SaveAction { get; set; }

        public Action<UnsavedChangesPopup> DiscardAction { get; set; }
    }
}
