using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using Esri.ArcGISRuntime.Design.Properties;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time metadata for the ArcGISMapImageLayer.
    /// </summary>
    class ArcGISDynamicMapServiceLayerMetadata : AttributeTableBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArcGISDynamicMapServiceLayerMetadata"/> class.
        /// </summary>
        public ArcGISDynamicMapServiceLayerMetadata()
        {
            AddCallback(EsriTypes.ArcGISMapImageLayerType, b => {
                // Source is listed first under Common Properties, as on the tiled layer, so the
                // service address is the first thing set on either layer.
                b.AddCustomAttributes("Source", new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.CommonProperties));
            });
        }
    }
}
