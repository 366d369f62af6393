/*
 * Plain record of a connector's ID, Index, orientation, PID1 and PID2.
 */
namespace IxtaVan.Desktop.Model
{
    public class ConnectorInfo
    {
        public int ID;
        public int Index;
        public ConnectorOrientation Orientation;
        public int PID1;
        public int PID2;
    }
}
