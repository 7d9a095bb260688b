/*
 * Registers design-time attributes for the Basemap type: Name goes under map settings, and both
 * layer collections go under map contents with the layer-type attribute from EsriTypes and
 * alternate-content marking.
 */
using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time attributes for the <see cref="T:Esri.ArcGISRuntime.Mapping.Basemap"/> class.
    /// </summary>
    class BasemapMetadata : AttributeTableBuilder
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="BasemapMetadata"/> class.
        /// </summary>
        public BasemapMetadata()
        {
            AddCallback(EsriTypes.BasemapType, b =>
            {
                b.AddCustomAttributes("Name", new CategoryAttribute(Resources.MapSettings));
                // BaseLayers gets PropertyOrder.Early so it appears before ReferenceLayers, which
                // shares its category and attributes but has no ordering hint.
                b.AddCustomAttributes(
                    "BaseLayers", new PropertyOrderAttribute(PropertyOrder.Early),
                    new CategoryAttribute(Resources.MapContents),
                    EsriTypes.CreateableLayerTypes,
                    new AlternateContentPropertyAttribute());
                b.AddCustomAttributes("ReferenceLayers", new CategoryAttribute(Resources.MapContents), EsriTypes.CreateableLayerTypes, new AlternateContentPropertyAttribute());
            });
        }
    }
}
