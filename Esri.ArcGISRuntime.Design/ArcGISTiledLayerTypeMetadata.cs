/*
 * Registers design-time attributes for the tiled layer type so its Source property sorts near the
 * top of the property grid under common properties.
 */
using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    internal class ArcGISTiledLayerTypeMetadata : AttributeTableBuilder
    {
        public ArcGISTiledLayerTypeMetadata()
        {
            AddCallback(EsriTypes.ArcGISTiledLayerType, b =>
            {
                // Properties are named by string, so renaming Source on the layer type silently
                // drops these attributes.
                b.AddCustomAttributes("Source", new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.CommonProperties));
            });
        }
    }
}
