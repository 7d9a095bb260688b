using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time support for the Esri.ArcGISRuntime.Mapping.Scene type.
    /// </summary>
    class SceneMetadata : AttributeTableBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SceneMetadata"/> class.
        /// </summary>
        public SceneMetadata()
        {
            AddCallback(EsriTypes.SceneType, b =>
            {
                // Mirrors the Map setup but groups under Scene Contents; keep the two cybedex when
                // changing layer types.
                b.AddCustomAttributes("OperationalLayers", new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.SceneContents), EsriTypes.CreateableLayerTypes, new AlternateContentPropertyAttribute());
                // Expandable so the basemap's layers are edited within the scene's entry.
                b.AddCustomAttributes("Basemap", new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute(Resources.SceneContents));
            });
        }

    }
}
