/*
 * Sets how the feature layer's table, renderer and label switch appear in the property grid,
 * grouping them into query settings, common properties and appearance.
 */
using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    internal class FeatureLayerMetadata : AttributeTableBuilder
    {
        public FeatureLayerMetadata()
        {
            AddCallback(EsriTypes.FeatureLayerType, b =>
            {
                // ExpandableObjectConverter lets FeatureTable and Renderer be expanded in place to
                // edit their own properties; only FeatureTable is also marked as alternate
                // content.
                b.AddCustomAttributes("FeatureTable", new CategoryAttribute(Resources.QuerySettings),
                                      new AlternateContentPropertyAttribute(),
                                      new TypeConverterAttribute(typeof (ExpandableObjectConverter)));
                b.AddCustomAttributes("Renderer", new CategoryAttribute(Resources.CommonProperties),
                                      new TypeConverterAttribute(typeof (ExpandableObjectConverter)));
                b.AddCustomAttributes("LabelsEnabled", new CategoryAttribute(Resources.Appearance));
            });
        }
    }
}
