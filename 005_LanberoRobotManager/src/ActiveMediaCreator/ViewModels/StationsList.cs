/*
 * A List of station view models whose StationsText summary is rebuilt by AddStation, and whose
 * setter raises the change event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
  public class StationsList : List<StationViewModel>, INotifyPropertyChanged
  {
    private string _StationsText;

    public string StationsText
    {
      get { return _StationsText; }
      set
      {
        // An unchanged summary raises no event.
        if (value != _StationsText)
        {
          _StationsText = value;
          OnPropertyChanged("StationsText");
        }
      }
    }

    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public void AddStation(StationViewModel station)
    {
      if (station == null) throw new ArgumentNullException("station");

      // Stations are matched on Host and Port alone, so one that differs only in Description is
      // dropped.
      if (!this.Any(s => s.Host == station.Host && s.Port == station.Port))
      {
        this.Add(station);
        // Descriptions "A" and "B" yield "A/B"; items added through the inherited Add appear only
        // after the next AddStation.
        StationsText = string.Join("/", this.Select(s => s.Description));
      }
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
