// Stand-in for the ArcGIS Runtime's mapping types: plain classes with the properties that the
// design-time metadata names, documented so that the designer shows their descriptions.
using System.Collections.Generic;

namespace Esri.ArcGISRuntime
{
    /// <summary>Global settings of the runtime.</summary>
    public class ArcGISRuntimeEnvironment
    {
    }
}

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>A map: a basemap and operational layers.</summary>
    public class Map
    {
        /// <summary>The layers shown above the basemap.</summary>
        public LayerCollection OperationalLayers { get; set; } = new LayerCollection();

        /// <summary>The layers beneath the operational layers.</summary>
        public Basemap Basemap { get; set; }

        /// <summary>The area shown when the map first loads.</summary>
        public object InitialViewpoint { get; set; }

        /// <summary>The smallest scale the map is drawn at.</summary>
        public double MinScale { get; set; }

        /// <summary>The largest scale the map is drawn at.</summary>
        public double MaxScale { get; set; }
    }

    /// <summary>A three-dimensional scene: a basemap and operational layers.</summary>
    public class Scene
    {
        /// <summary>The layers shown above the basemap.</summary>
        public LayerCollection OperationalLayers { get; set; } = new LayerCollection();

        /// <summary>The layers beneath the operational layers.</summary>
        public Basemap Basemap { get; set; }
    }

    /// <summary>The base and reference layers beneath a map's operational layers.</summary>
    public class Basemap
    {
        /// <summary>The basemap's name.</summary>
        public string Name { get; set; }

        /// <summary>The layers drawn first.</summary>
        public LayerCollection BaseLayers { get; set; } = new LayerCollection();

        /// <summary>The layers drawn above the operational layers.</summary>
        public LayerCollection ReferenceLayers { get; set; } = new LayerCollection();
    }

    /// <summary>An ordered list of layers.</summary>
    public class LayerCollection : List<Layer>
    {
    }

    /// <summary>A layer of a map or scene.</summary>
    public abstract class Layer
    {
        /// <summary>The smallest scale the layer is drawn at.</summary>
        public double MinScale { get; set; }

        /// <summary>The largest scale the layer is drawn at.</summary>
        public double MaxScale { get; set; }

        /// <summary>The layer's name.</summary>
        public string Name { get; set; }

        /// <summary>Whether a legend lists the layer.</summary>
        public bool ShowInLegend { get; set; } = true;

        /// <summary>How opaque the layer is, from 0 to 1.</summary>
        public double Opacity { get; set; } = 1;

        /// <summary>Whether the layer is drawn.</summary>
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>A layer that can adjust its image.</summary>
    public abstract class ImageAdjustmentLayer : Layer
    {
        /// <summary>The image's gamma.</summary>
        public double Gamma { get; set; }

        /// <summary>The image's brightness.</summary>
        public double Brightness { get; set; }

        /// <summary>The image's contrast.</summary>
        public double Contrast { get; set; }
    }

    /// <summary>A layer of image tiles.</summary>
    public abstract class ImageTiledLayer : ImageAdjustmentLayer
    {
    }

    /// <summary>A layer of cached tiles from a map service.</summary>
    public class ArcGISTiledLayer : ImageTiledLayer
    {
        /// <summary>The map service's address.</summary>
        public string Source { get; set; }
    }

    /// <summary>A layer of images drawn on request by a map service.</summary>
    public class ArcGISMapImageLayer : ImageAdjustmentLayer
    {
        /// <summary>The map service's address.</summary>
        public string Source { get; set; }
    }

    /// <summary>A layer of vector tiles.</summary>
    public class ArcGISVectorTiledLayer : Layer
    {
    }

    /// <summary>A layer of raster data.</summary>
    public class RasterLayer : ImageAdjustmentLayer
    {
    }

    /// <summary>A layer of features.</summary>
    public class FeatureLayer : Layer
    {
        /// <summary>The table the features come from.</summary>
        public object FeatureTable { get; set; }

        /// <summary>How the features are drawn.</summary>
        public object Renderer { get; set; }

        /// <summary>Whether the features are labelled.</summary>
        public bool LabelsEnabled { get; set; }
    }
}
