/*
 * Supplies designer default values through DefaultInitializer subclasses, each called with the
 * ModelItem of a newly placed item. The map initializer fills the Basemap property with a basemap
 * holding one tiled street-map layer, built by EsriTypes. The map-view initializer sets WrapAround
 * to EnabledWhenSupported. The layer initializer leaves its item unchanged.
 */
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Metadata;
using Esri.ArcGISRuntime.Design.Types;

namespace Esri.ArcGISRuntime.Design.DefaultInitializers
{
    internal class LayerItemDefaultInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
        }
    }

    internal class MapDefaultInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            const string streetMapUrl = "http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer";
            // The basemap is created by reflection in EsriTypes.BasemapWithTiledService, and
            // SetValue stores it in the designer's editing model.
            item.Properties[EsriTypeIdentifiers.MapIdentifier.BasemapProperty].SetValue(EsriTypes.BasemapWithTiledService(streetMapUrl));
        }
    }

    internal class MapViewDefaultInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            item.Properties[EsriTypeIdentifiers.MapViewIdentifier.WrapAroundProperty].SetValue(Esri.ArcGISRuntime.UI.WrapAroundMode.EnabledWhenSupported);
        }
    }
}
