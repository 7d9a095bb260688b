using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time support for the GeoView type.
    /// </summary>
    class GeoViewMetadata : AttributeTableBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeoViewMetadata"/> class.
        /// </summary>
        public GeoViewMetadata()
        {
            // The callback adds no attributes, so GeoView properties keep the grid's default
            // grouping and order.
            AddCallback(EsriTypes.GeoViewType, b =>
            {
                // Not used
            });
        }
    }
}
