// Stand-in for the ArcGIS Runtime's view controls: plain classes with the properties that the
// design-time metadata names, documented so that the designer shows their descriptions.
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Whether a map view wraps around the date line.</summary>
    public enum WrapAroundMode
    {
        /// <summary>Wraps where the map supports it.</summary>
        EnabledWhenSupported,

        /// <summary>Never wraps.</summary>
        Disabled
    }
}

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>A control that shows geographic content.</summary>
    public abstract class GeoView
    {
        /// <summary>The graphics overlays drawn above the content.</summary>
        public object GraphicsOverlays { get; set; }

        /// <summary>Elements placed over the view.</summary>
        public object Overlays { get; set; }

        /// <summary>Whether the attribution text shows.</summary>
        public bool IsAttributionTextVisible { get; set; }

        /// <summary>Margins that the view keeps clear.</summary>
        public object ViewInsets { get; set; }
    }

    /// <summary>A control that shows a map.</summary>
    public class MapView : GeoView
    {
        /// <summary>The map shown.</summary>
        public Map Map { get; set; }

        /// <summary>A grid drawn over the map.</summary>
        public object Grid { get; set; }

        /// <summary>Shows the device's location.</summary>
        public object LocationDisplay { get; set; }

        /// <summary>Whether the map wraps around the date line.</summary>
        public WrapAroundMode WrapAroundMode { get; set; } = WrapAroundMode.Disabled;

        /// <summary>The grid drawn where the map has no content.</summary>
        public object BackgroundGrid { get; set; }

        /// <summary>Which interactions the view allows.</summary>
        public object InteractionOptions { get; set; }

        /// <summary>Draws and edits geometries.</summary>
        public object SketchEditor { get; set; }

        /// <summary>How labels are placed.</summary>
        public object Labeling { get; set; }

        /// <summary>Any value the application keeps with the view.</summary>
        public object Tag { get; set; }
    }

    /// <summary>A control that shows a scene.</summary>
    public class SceneView : GeoView
    {
        /// <summary>The scene shown.</summary>
        public Scene Scene { get; set; }

        /// <summary>Which interactions the view allows.</summary>
        public object InteractionOptions { get; set; }

        /// <summary>How the atmosphere is drawn.</summary>
        public object AtmosphereEffect { get; set; }

        /// <summary>How the sun lights the scene.</summary>
        public object SunLighting { get; set; }

        /// <summary>The time that sets the sun's position.</summary>
        public object SunTime { get; set; }

        /// <summary>The colour of the ambient light.</summary>
        public object AmbientLightColor { get; set; }
    }
}
