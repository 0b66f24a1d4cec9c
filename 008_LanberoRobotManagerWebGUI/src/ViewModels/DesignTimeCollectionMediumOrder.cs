/*
 * Gives the designer a ready-made collection medium order. All displayed fields are set once in
 * the constructor, with no query to the data service.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using Server.DataService;
  using System;

  public class DesignTimeCollectionMediumOrder : CollectionMediumOrderViewModel
  {
    public DesignTimeCollectionMediumOrder()
    {
      ContentDescription = "Karl-Gustav, Demopatient";
      LastDataReceivedAt = new DateTime(2009, 12, 24, 12, 51, 22);
      MediumTypeName = "Backup Medium";
      Operation = Server.Entities.Operation.CompilingMediaContent;
      State = Server.Entities.OrderState.InProgress;
      Identifier = "CD";
      TotalDataSize = 573296640L;
    }
  }
}
