/*
 * Marks the image adjustment properties of the type in EsriTypes.ImageAdjustmentLayerType as
 * advanced and groups them under appearance.
 */
using System.ComponentModel;
using Esri.ArcGISRuntime.Design.Properties;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design
{
    class DynamicLayerMetadata : AttributeTableBuilder
    {
        public DynamicLayerMetadata()
        {
            AddCallback(EsriTypes.ImageAdjustmentLayerType, b =>
            {
                // The advanced state keeps Gamma, Brightness and Contrast out of the default
                // property view; each of the three lines uses the same pair of attributes.
                b.AddCustomAttributes("Gamma", new EditorBrowsableAttribute(EditorBrowsableState.Advanced), new CategoryAttribute(Resources.Appearance));
                b.AddCustomAttributes("Brightness", new EditorBrowsableAttribute(EditorBrowsableState.Advanced), new CategoryAttribute(Resources.Appearance));
                b.AddCustomAttributes("Contrast", new EditorBrowsableAttribute(EditorBrowsableState.Advanced), new CategoryAttribute(Resources.Appearance));
            });
        }
    }
}
