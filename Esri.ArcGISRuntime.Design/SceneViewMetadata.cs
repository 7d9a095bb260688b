/*
 * Supplies design-time metadata for the scene view control in the same way as the map view
 * metadata. A callback registered for the scene view type assigns each listed property to the
 * scene contents, scene settings or light settings category, marks some as advanced, and makes
 * Scene and InteractionOptions expandable. Unlike the map view, it adds no default initializer.
 */
using Esri.ArcGISRuntime.Design.Types;
using Esri.ArcGISRuntime.Design.Properties;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    internal class SceneViewMetadata : AttributeTableBuilder
    {
        public SceneViewMetadata()
        {
            AddCallback(EsriTypes.SceneViewType, b =>
            {
                b.AddCustomAttributes("GraphicsOverlays", new CategoryAttribute(Resources.SceneContents));
                b.AddCustomAttributes("Overlays", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.SceneContents));
                b.AddCustomAttributes("IsAttributionTextVisible", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.SceneSettings));
                b.AddCustomAttributes("ViewInsets", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.SceneSettings));
                // Scene is placed early and made expandable so its contents can be edited inline.
                b.AddCustomAttributes("Scene",
                    new PropertyOrderAttribute(PropertyOrder.Early), new TypeConverterAttribute(typeof(ExpandableObjectConverter)),
                    new CategoryAttribute(Resources.SceneContents));
                // Here InteractionOptions is expandable and not advanced, the reverse of the map
                // view, so its subproperties show in the grid by default.
                b.AddCustomAttributes("InteractionOptions", new TypeConverterAttribute(typeof(ExpandableObjectConverter)),
                    new CategoryAttribute(Resources.SceneSettings));
                b.AddCustomAttributes("AtmosphereEffect",
                    new CategoryAttribute(Resources.SceneViewLightSettings));
                // SunLighting and SunTime both use PropertyOrder.Early, so they come before
                // AtmosphereEffect and AmbientLightColor within the light settings category.
                b.AddCustomAttributes("SunLighting",
                    new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.SceneViewLightSettings));
                b.AddCustomAttributes("SunTime",
                    new PropertyOrderAttribute(PropertyOrder.Early), new CategoryAttribute(Resources.SceneViewLightSettings));
                b.AddCustomAttributes("AmbientLightColor",
                    new CategoryAttribute(Resources.SceneViewLightSettings));
                // This is a type-level attribute with no property name. MapViewMetadata uses the
                // same category, so both controls share one toolbox group.
                b.AddCustomAttributes(new Microsoft.Windows.Design.ToolboxCategoryAttribute(Common.ToolboxCategoryPaths.ESRI, false));
            });
        }
    }
}
