/*
 * Defines three order view model types that add nothing to OrderViewModel. Each constructor only
 * forwards to the matching base constructor, either parameterless or taking an Order and its
 * OrderListViewModel. All behaviour therefore comes from the base class, and the three types
 * differ only in their runtime type.
 */
using Lanbero.RobotManager.WebGUI.DataServiceProxy;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class PatientMediumOrderViewModel : OrderViewModel
    {
        public PatientMediumOrderViewModel(): base()
        {
        }

        public PatientMediumOrderViewModel(Order order, OrderListViewModel orderList) : base(order, orderList)
        {
        }
    }

    public class CollectionMediumOrderViewModel : OrderViewModel
    {
        public CollectionMediumOrderViewModel()
            : base()
        {
        }

        public CollectionMediumOrderViewModel(Order order, OrderListViewModel orderList)
            : base(order, orderList)
        {
        }
    }

    public class BackupMediumOrderViewModel : OrderViewModel
    {
        public BackupMediumOrderViewModel()
            : base()
        {
        }

        public BackupMediumOrderViewModel(Order order, OrderListViewModel orderList)
            : base(order, orderList)
        {
        }
    }
}
