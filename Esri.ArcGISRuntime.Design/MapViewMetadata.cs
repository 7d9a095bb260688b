/*
 * Supplies design-time metadata for the map view control through a callback registered for its
 * type. The callback sorts properties into the map contents and map settings categories, hides
 * several from normal IntelliSense listings, and makes object-valued properties expandable in the
 * property grid. It also attaches a default initializer and a toolbox category to the type itself.
 * The callback runs when the designer builds the attribute table, not when this constructor runs.
 */
using Esri.ArcGISRuntime.Design.DefaultInitializers;
using Esri.ArcGISRuntime.Design.Types;
using Esri.ArcGISRuntime.Design.Properties;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Features;

namespace Esri.ArcGISRuntime.Design
{
    internal class MapViewMetadata : AttributeTableBuilder
    {
        public MapViewMetadata()
        {
            AddCallback(EsriTypes.MapViewType, b =>
            {
                b.AddCustomAttributes("GraphicsOverlays", new CategoryAttribute(Resources.MapContents));
                // EditorBrowsableState.Advanced keeps Overlays out of IntelliSense unless advanced
                // members are shown, while the category still groups it in the property grid.
                b.AddCustomAttributes("Overlays", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.MapContents));
                b.AddCustomAttributes("IsAttributionTextVisible", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("ViewInsets", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.MapSettings));
                // PropertyOrder.Early puts Map ahead of the other MapContents properties, and the
                // expandable converter lets its subproperties be edited inline instead of as one
                // value.
                b.AddCustomAttributes("Map", new PropertyOrderAttribute(PropertyOrder.Early), new TypeConverterAttribute(typeof(ExpandableObjectConverter)),
                    new CategoryAttribute(Resources.MapContents));
                b.AddCustomAttributes("Grid", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new TypeConverterAttribute(typeof(ExpandableObjectConverter)),
                    new CategoryAttribute(Resources.MapContents));
                b.AddCustomAttributes("LocationDisplay", new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("WrapAroundMode", new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("BackgroundGrid", new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("InteractionOptions",
                    new EditorBrowsableAttribute(EditorBrowsableState.Advanced), new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("SketchEditor", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.MapSettings));
                b.AddCustomAttributes("Labeling", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute(Resources.MapSettings));
                // Type-level attributes take no member name; this one links
                // MapViewDefaultInitializer as a feature provider, which the designer runs when it
                // creates a new MapView.
                b.AddCustomAttributes(new FeatureAttribute(typeof(MapViewDefaultInitializer)));
                b.AddCustomAttributes(new Microsoft.Windows.Design.ToolboxCategoryAttribute(Common.ToolboxCategoryPaths.ESRI, false));
            });
        }
    }
}
