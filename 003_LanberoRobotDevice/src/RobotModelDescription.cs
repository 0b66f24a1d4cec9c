namespace Lanbero.RobotDevice
{
    using System.Collections.Generic;

    public class RobotModelDescription
    {
        public RobotModelDescription()
        {
            Bins = new List<RobotBinDescription>();
        }
        public string Brandtype { get; set; }
        public string Model { get; set; }
        public string Description { get; set; }
        public byte[] Image { get; set; }

        /// <summary>
        /// Beschreibt das Bin mit der Nummer.
        /// Dabei scheint man sich nicht auf die Nummerierung immer verlassen zu können.
        /// 
        /// Primera Bravo Se IV hat:
        /// Maschinen-Bin-Nr 1 für Kiosk, enthält nur 25cm Labels
        /// Maschinen-Bin-Nr 2 left
        /// Maschinen-Bin-Nr 3 right
        /// 
        /// Primera Lx 900 Kiosk-Drucker hat:
        /// Maschinen-Bin-Nr 1 für Kiosk
        /// Maschinen-Bin-Nr 2 bis 6 
        /// </summary>
        public List<RobotBinDescription> Bins { get; private set; }
    }
}
