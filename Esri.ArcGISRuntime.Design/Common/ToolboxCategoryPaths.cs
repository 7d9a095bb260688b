/*
 * Defines one shared string constant, ESRI, for other design-time code to reference.
 */
namespace Esri.ArcGISRuntime.Design.Common
{
    static class ToolboxCategoryPaths
    {
        public const string ESRI = "ArcGIS Runtime";
    }
}
