namespace Lanbero.RobotManager.WebGUI.ViewModels
{
  using System;
  using System.ComponentModel;

  /// <summary>
  /// Holds a description and a timeout as a whole number of seconds, both as plain settable
  /// properties.
  /// </summary>
  public class TimeoutItem
  {
    public string Description { get; set; }
    public Int32 TimeoutInSeconds { get; set; }    
  }
}
