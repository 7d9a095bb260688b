/*
 * Collects the Type objects of ArcGIS Runtime classes for use in design-time metadata and builds
 * runtime objects by reflection. Some types are held in static readonly fields set at class
 * initialization. Layer types sit behind properties that cache the Type on first read.
 * BasemapWithTiledService uses these Types to construct a basemap with one tiled layer without
 * typed code. CreateableLayerTypes packages five layer Types into a NewItemTypesAttribute.
 */
using System;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design.Types
{
    public class EsriTypes
    {
        /// <summary>
        /// These fields are assigned once, when the class is initialized, and never change
        /// afterward.
        /// </summary>
        public static readonly Type MapType = typeof(Esri.ArcGISRuntime.Mapping.Map);
        public static readonly Type BasemapType = typeof(Esri.ArcGISRuntime.Mapping.Basemap);
        public static readonly Type SceneType = typeof(Esri.ArcGISRuntime.Mapping.Scene);

        public static readonly Type GeoViewType = typeof(Esri.ArcGISRuntime.UI.Controls.GeoView);
        public static readonly Type MapViewType = typeof(Esri.ArcGISRuntime.UI.Controls.MapView);
        public static readonly Type SceneViewType = typeof(Esri.ArcGISRuntime.UI.Controls.SceneView);

        public static readonly Type LayerCollectionType = typeof(Esri.ArcGISRuntime.Mapping.LayerCollection);
        public static readonly Type LayerType = typeof(Esri.ArcGISRuntime.Mapping.Layer);

        public static readonly Type ArcGISRuntimeEnvironmentType = typeof(Esri.ArcGISRuntime.ArcGISRuntimeEnvironment);


        /// <summary>
        /// Cache backing ImageTiledLayerType. The getter fills it on first read and returns the
        /// stored value after that. Concurrent first reads both store the same Type, because typeof
        /// yields one Type object per type. Each of the other lazy properties below follows the
        /// same pattern.
        /// </summary>
        static Type s_imageTiledLayerType;
        public static Type ImageTiledLayerType
        {
            get
            {
                if (s_imageTiledLayerType == null)
                {
                    s_imageTiledLayerType = typeof(Esri.ArcGISRuntime.Mapping.ImageTiledLayer);
                }
                return s_imageTiledLayerType;
            }
        }

        static Type s_arcGISTiledLayerType;
        public static Type ArcGISTiledLayerType
        {
            get
            {
                if (s_arcGISTiledLayerType == null)
                {
                    s_arcGISTiledLayerType = typeof(Esri.ArcGISRuntime.Mapping.ArcGISTiledLayer);
                }
                return s_arcGISTiledLayerType;
            }
        }

        static Type s_imageAdjustmentLayerType;
        public static Type ImageAdjustmentLayerType
        {
            get
            {
                if (s_imageAdjustmentLayerType == null)
                {
                    s_imageAdjustmentLayerType = typeof(Esri.ArcGISRuntime.Mapping.ImageAdjustmentLayer);
                }
                return s_imageAdjustmentLayerType;
            }
        }

        static Type s_arcGISMapImageLayerType;
        public static Type ArcGISMapImageLayerType
        {
            get
            {
                if (s_arcGISMapImageLayerType == null)
                {
                    s_arcGISMapImageLayerType = typeof(Esri.ArcGISRuntime.Mapping.ArcGISMapImageLayer);
                }
                return s_arcGISMapImageLayerType;
            }
        }

        static Type s_arcGISVectorTiledLayerType;
        public static Type ArcGISVectorTiledLayerType
        {
            get
            {
                if (s_arcGISVectorTiledLayerType == null)
                {
                    s_arcGISVectorTiledLayerType = typeof(Esri.ArcGISRuntime.Mapping.ArcGISVectorTiledLayer);
                }
                return s_arcGISVectorTiledLayerType;
            }
        }

        static Type s_featureLayerType;
        public static Type FeatureLayerType
        {
            get
            {
                if (s_featureLayerType == null)
                {
                    s_featureLayerType = typeof(Esri.ArcGISRuntime.Mapping.FeatureLayer);
                }
                return s_featureLayerType;
            }
        }

        static Type s_rasterLayerType;
        public static Type RasterLayerType
        {
            get
            {
                if (s_rasterLayerType == null)
                {
                    s_rasterLayerType = typeof(Esri.ArcGISRuntime.Mapping.RasterLayer);
                }
                return s_rasterLayerType;
            }
        }

        /// <summary>
        /// Builds the object graph Basemap, then BaseLayers, then one ArcGISTiledLayer, all through
        /// reflection, and returns it as object. Each GetConstructor call asks for the public
        /// parameterless constructor. If that constructor is missing, it returns null and the
        /// following Invoke throws.
        /// </summary>
        public static object BasemapWithTiledService(string url)
        {
            var basemap = BasemapType.GetConstructor(new Type[] { }).Invoke(new object[] { });

            var layerCollection = LayerCollectionType.GetConstructor(new Type[] { }).Invoke(new object[] { });

            var agsTiledLayer = ArcGISTiledLayerType.GetConstructor(new Type[] { }).Invoke(new object[] { });
            // The url string is passed unchanged to the layer's Source setter. If the setter's
            // type cannot take a string, SetValue throws.
            ArcGISTiledLayerType.GetProperty("Source").SetValue(agsTiledLayer, url, null);

            // The layer is added before the collection is attached, so the returned basemap
            // carries exactly one base layer.
            LayerCollectionType.GetMethod("Add").Invoke(layerCollection, new object[] { agsTiledLayer });
            // The setter is invoked directly, so BaseLayers must expose a public set accessor, or
            // SetMethod is null.
            BasemapType.GetProperty("BaseLayers").SetMethod.Invoke(basemap, new object[] { layerCollection });
            return basemap;
        }

        /// <summary>
        /// A new attribute is built on every read. It lists the vector tiled, tiled, map image,
        /// raster and feature layer types, in that order, as the item types a property editor may
        /// offer for creation.
        /// </summary>
        public static Microsoft.Windows.Design.PropertyEditing.NewItemTypesAttribute CreateableLayerTypes
        {
            get
            {
                return new Microsoft.Windows.Design.PropertyEditing.NewItemTypesAttribute(ArcGISVectorTiledLayerType, ArcGISTiledLayerType, ArcGISMapImageLayerType, RasterLayerType, FeatureLayerType);
            }
        }
    }
}
