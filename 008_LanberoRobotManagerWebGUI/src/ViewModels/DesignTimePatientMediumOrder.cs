/*
 * Supplies fixed sample values for a patient medium order so the designer shows a filled-in row.
 * The constructor only sets properties and never contacts the server.
 */
namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using Server.DataService;
  using System;

  public class DesignTimePatientMediumOrder : PatientMediumOrderViewModel
  {
    public DesignTimePatientMediumOrder()
    {
      ContentDescription = "Klaus-Dieter, Demopatient";
      LastDataReceivedAt = new DateTime(2009, 12, 24, 12, 30, 45);
      MediumTypeName = "Patient Medium";
      Operation = Server.Entities.Operation.CompilingMediaContent;
      State = Server.Entities.OrderState.InProgress;
      Identifier = "DVD";
      TotalDataSize = 152879104L;
    }
  }
}
