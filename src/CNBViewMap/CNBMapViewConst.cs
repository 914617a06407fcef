/*
 * String paths naming the map view and the map item, both under Map/.
 */
namespace CNBViewMap
{
    public class CNBMapViewConst
    {
        public const string MapItem = "Map/CNBMapItem";
        public const string MapView = "Map/CNBMapView";
    }
}
