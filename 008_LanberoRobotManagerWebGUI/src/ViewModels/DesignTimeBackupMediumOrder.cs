/*
 * Fills a backup medium order with constant sample data for design-time display. The base view
 * model's properties are assigned directly and nothing is loaded remotely.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using Server.DataService;
  using System;

  public class DesignTimeBackupMediumOrder : BackupMediumOrderViewModel
  {
    public DesignTimeBackupMediumOrder()
    {
      ContentDescription = "Christiane F., Demopatientin";
      LastDataReceivedAt = new DateTime(2009, 12, 24, 15, 32, 11);
      MediumTypeName = "Backup Medium";
      Operation = Server.Entities.Operation.CompilingMediaContent;
      State = Server.Entities.OrderState.InProgress;
      Identifier = "DVD";
      TotalDataSize = 1189744640L;
    }
  }
}
