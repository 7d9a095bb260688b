/*
 * Applies attributes to the type in EsriTypes.LayerType: scale limits, name and legend flag under
 * common properties, opacity and visibility under appearance.
 */
using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

namespace Esri.ArcGISRuntime.Design
{
    internal class LayerMetadata : AttributeTableBuilder
    {

        public LayerMetadata()
        {
            AddCallback(EsriTypes.LayerType, b =>
            {
                // The range arguments set a minimum of 0 with no upper bound and no Auto value, so
                // the editor won't take negative scales.
                b.AddCustomAttributes("MaxScale", new NumberRangesAttribute(0, 0, null, null, false), new CategoryAttribute(Resources.CommonProperties));
                b.AddCustomAttributes("MinScale", new NumberRangesAttribute(0, 0, null, null, false), new CategoryAttribute(Resources.CommonProperties));
                b.AddCustomAttributes("Name", new CategoryAttribute(Resources.CommonProperties));
                b.AddCustomAttributes("ShowInLegend", new EditorBrowsableAttribute(EditorBrowsableState.Advanced), new CategoryAttribute(Resources.CommonProperties));
                // A scale of 100 with zero decimals shows an opacity of 0.75 as 75%; the escaped
                // percent sign is printed literally.
                b.AddCustomAttributes("Opacity", new NumberFormatAttribute("0\\%", 0, 100.0),new CategoryAttribute(Resources.Appearance));
                b.AddCustomAttributes("IsVisible", new CategoryAttribute(Resources.Appearance));
            });
        }
    }
}
