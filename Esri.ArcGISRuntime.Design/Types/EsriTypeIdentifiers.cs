/*
 * Holds name-based identifiers for runtime types and some of their properties, with one static
 * class per type. Design-time code can use them to refer to the types by full type name without a
 * compile-time reference to them. Each property identifier pairs its class's TypeId with a
 * property name.
 */
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design.Types
{
    internal class EsriTypeIdentifiers
    {
        /// <summary>
        /// Map type class.
        /// </summary>
        public static class MapIdentifier
        {
            /// <summary>
            /// Static initializers run in textual order, so TypeId must stay above the property
            /// identifiers that use it; if it were moved below them, they would be built from its
            /// unassigned default value.
            /// </summary>
            public static readonly TypeIdentifier TypeId = new TypeIdentifier("Esri.ArcGISRuntime.Mapping.Map");
            public static readonly PropertyIdentifier OperationalLayersProperty = new PropertyIdentifier(TypeId, "OperationalLayers");
            public static readonly PropertyIdentifier BasemapProperty = new PropertyIdentifier(TypeId, "Basemap");
        }

        /// <summary>
        /// Basemap type class.
        /// </summary>
        public static class BasemapIdentifier
        {
            public static readonly TypeIdentifier TypeId = new TypeIdentifier("Esri.ArcGISRuntime.Mapping.Basemap");
            public static readonly PropertyIdentifier NameProperty = new PropertyIdentifier(TypeId, "Name");
            public static readonly PropertyIdentifier BaseLayersProperty = new PropertyIdentifier(TypeId, "BaseLayers");
            public static readonly PropertyIdentifier ReferenceLayersProperty = new PropertyIdentifier(TypeId, "ReferenceLayers");
        }

        /// <summary>
        /// MapView type class.
        /// </summary>
        public static class MapViewIdentifier
        {
            /// <summary>
            /// The string must match the runtime's full type name exactly, since the identifier
            /// refers to the type by name alone.
            /// </summary>
            public static readonly TypeIdentifier TypeId = new TypeIdentifier("Esri.ArcGISRuntime.UI.Controls.MapView");
            public static readonly PropertyIdentifier WrapAroundProperty = new PropertyIdentifier(TypeId, "WrapAroundMode");
            public static readonly PropertyIdentifier TagProperty = new PropertyIdentifier(TypeId, "Tag");
        }

        /// <summary>
        /// ArcGISTiledMapServiceLayer type class.
        /// </summary>
        public static class ArcGISTiledMapServiceLayerIdentifier
        {
            /// <summary>
            /// This class identifies the type Esri.ArcGISRuntime.Mapping.ArcGISTiledLayer and
            /// declares no property identifiers.
            /// </summary>
            public static readonly TypeIdentifier TypeId = new TypeIdentifier("Esri.ArcGISRuntime.Mapping.ArcGISTiledLayer");
        }

        /// <summary>
        /// Layer type class.
        /// </summary>
        public static class LayerIdentifier
        {
            /// <summary>
            /// These property identifiers name the base Layer type, so they refer to properties
            /// declared on Layer rather than on a derived layer type.
            /// </summary>
            public static readonly TypeIdentifier TypeId = new TypeIdentifier("Esri.ArcGISRuntime.Mapping.Layer");
            public static readonly PropertyIdentifier MinScaleProperty = new PropertyIdentifier(TypeId, "MinScale");
            public static readonly PropertyIdentifier MaxScaleProperty = new PropertyIdentifier(TypeId, "MaxScale");
            public static readonly PropertyIdentifier OpacityProperty = new PropertyIdentifier(TypeId, "Opacity");
            public static readonly PropertyIdentifier ShowLegendProperty = new PropertyIdentifier(TypeId, "ShowInLegend");
        }
    }
}
