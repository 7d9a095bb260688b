using System.ComponentModel;
using Esri.ArcGISRuntime.Design.DefaultInitializers;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time support for the Esri.ArcGISRuntime.Mapping.Map type.
    /// </summary>
    class MapMetadata : AttributeTableBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapMetadata"/> class.
        /// </summary>
        public MapMetadata()
        {
            // Besides property layout, this callback attaches MapDefaultInitializer as a feature,
            // so the designer runs it when a new Map is created.
            AddCallback(EsriTypes.MapType, b =>
            {
                b.AddCustomAttributes("OperationalLayers", new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.MapContents), EsriTypes.CreateableLayerTypes, new AlternateContentPropertyAttribute());
                // Basemap and InitialViewpoint are expandable so their sub-properties are edited
                // inline.
                b.AddCustomAttributes("Basemap", new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute(Resources.MapContents));
                b.AddCustomAttributes("InitialViewpoint", new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute(Resources.MapSettings));
                // Map scale limits go under Map Settings, apart from the per-layer MinScale and
                // MaxScale under Common Properties.
                b.AddCustomAttributes("MinScale", new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("MaxScale", new CategoryAttribute(Resources.MapSettings));

                // Marker attribute used by Initializers, specify your initializer to match the intended context
                b.AddCustomAttributes(new FeatureAttribute(typeof(MapDefaultInitializer)));
            });
        }
    }
}
