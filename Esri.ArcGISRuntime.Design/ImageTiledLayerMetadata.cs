/*
 * Marks the Gamma, Brightness and Contrast properties of the image tiled layer type as advanced
 * members and places all three under the Appearance category in the designer's property grid. It
 * does this through a callback that runs when the attribute table for that type is built.
 */
using Esri.ArcGISRuntime.Design.Types;
using Esri.ArcGISRuntime.Design.Properties;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design
{
    internal class ImageTiledLayerMetadata : AttributeTableBuilder
    {
        public ImageTiledLayerMetadata()
        {
            AddCallback(EsriTypes.ImageTiledLayerType, b =>
            {
                b.AddCustomAttributes("Gamma", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.Appearance));

                b.AddCustomAttributes("Brightness", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.Appearance));

                b.AddCustomAttributes("Contrast", new EditorBrowsableAttribute(EditorBrowsableState.Advanced),
                    new CategoryAttribute(Resources.Appearance));
            });
        }
    }
}
