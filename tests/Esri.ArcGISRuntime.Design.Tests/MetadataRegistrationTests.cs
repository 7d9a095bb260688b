/*
 * Checks the design-time attribute table built by MetadataRegistration: property order, category,
 * new-item types, number format and descriptions on map and view types, and the default
 * initializers that run when a designer creates a new item. It also shows, through a registration
 * with its own builders, that a builder that throws while the table is built contributes nothing,
 * while the other builders still apply.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Esri.ArcGISRuntime.Design.Common;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using Xunit;

namespace Esri.ArcGISRuntime.Design.Tests
{
    public class MetadataRegistrationTests
    {
        /// <summary>
        /// The table is built once and shared by every test, since each test only reads it.
        /// </summary>
        private static readonly AttributeTable Table = new MetadataRegistration().AttributeTable;

        /// <summary>
        /// Mimics a designer creating an item: it wraps a new instance in a ModelItem and runs each
        /// feature provider registered for the type as a DefaultInitializer. The true argument lets
        /// a provider with a non-public constructor be created.
        /// </summary>
        private static ModelItem InitializeNew(Type type)
        {
            ModelItem item = new ModelItem(Activator.CreateInstance(type));
            foreach (FeatureAttribute feature in Table.GetCustomAttributes(type).OfType<FeatureAttribute>())
                ((DefaultInitializer)Activator.CreateInstance(feature.FeatureProviderType, true)).InitializeDefaults(item);
            return item;
        }

        [Fact]
        public void TableGivesCategoriesOrderEditorsNewItemTypesAndDescriptions()
        {
            Attribute[] layers = Table.GetCustomAttributes(typeof(Map), "OperationalLayers").ToArray();
            // Assert.Same is used because PropertyOrder.Early is compared as an instance, not by
            // value.
            Assert.Same(PropertyOrder.Early, layers.OfType<PropertyOrderAttribute>().Single().Order);
            Assert.Equal("Contents", layers.OfType<CategoryAttribute>().Single().Category);
            Assert.Equal(new[] { typeof(ArcGISVectorTiledLayer), typeof(ArcGISTiledLayer), typeof(ArcGISMapImageLayer), typeof(RasterLayer), typeof(FeatureLayer) }, layers.OfType<NewItemTypesAttribute>().Single().Types);
            Assert.Single(layers.OfType<AlternateContentPropertyAttribute>());
            Assert.Equal("The layers shown above the basemap.", layers.OfType<DescriptionAttribute>().Single().Description);

            NumberFormatAttribute opacity = Table.GetCustomAttributes(typeof(Layer), "Opacity").OfType<NumberFormatAttribute>().Single();
            // The backslash makes the percent sign a literal, so it does not multiply; the scale
            // of 100 does that instead. For example, an opacity of 0.5 shows as "50%".
            Assert.Equal("0\\%", opacity.FormatString);
            Assert.Equal(100.0, opacity.Scale);

            Assert.Equal("Lighting", Table.GetCustomAttributes(typeof(SceneView), "SunLighting").OfType<CategoryAttribute>().Single().Category);
            Assert.Equal("A control that shows a map.", Table.GetCustomAttributes(typeof(MapView)).OfType<DescriptionAttribute>().Single().Description);
            Assert.Equal("ArcGIS Runtime", Table.GetCustomAttributes(typeof(MapView)).OfType<Microsoft.Windows.Design.ToolboxCategoryAttribute>().Single().CategoryPath);
        }

        [Fact]
        public void NewMapGetsStreetMapBasemapAndNewMapViewWrapsAround()
        {
            Map map = (Map)InitializeNew(typeof(Map)).Instance;
            ArcGISTiledLayer layer = Assert.IsType<ArcGISTiledLayer>(Assert.Single(map.Basemap.BaseLayers));
            Assert.Equal("http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer", layer.Source);

            MapView view = (MapView)InitializeNew(typeof(MapView)).Instance;
            Assert.Equal(UI.WrapAroundMode.EnabledWhenSupported, view.WrapAroundMode);

            // A new tiled layer gets no defaults, so no property values are recorded on its item.
            Assert.Empty(InitializeNew(typeof(ArcGISTiledLayer)).ValuesSet);
        }

        [Fact]
        public void BuilderThatThrowsIsLeftOutAndTheOthersStillCome()
        {
            AttributeTable table = new TestRegistration().Table;

            Assert.Equal("kept", table.GetCustomAttributes(typeof(Map), "Basemap").OfType<CategoryAttribute>().Single().Category);
            // MinScale is empty even though the failing builder added to it before throwing, so a
            // failing builder's partial additions are discarded along with the rest of its output.
            Assert.Empty(table.GetCustomAttributes(typeof(Map), "MinScale"));
        }

        private class TestRegistration : MetadataRegistrationBase
        {
            public TestRegistration()
            {
                XmlResourceName = "no documentation";
            }

            public AttributeTable Table => BuildAttributeTable();
        }

        /// <summary>
        /// Adds an attribute and then throws, so the table must drop what it added before the
        /// failure.
        /// </summary>
        private class ThrowingMetadata : AttributeTableBuilder
        {
            public ThrowingMetadata()
            {
                AddCallback(typeof(Map), b =>
                {
                    b.AddCustomAttributes("MinScale", new CategoryAttribute("lost"));
                    throw new InvalidOperationException("builder fails");
                });
            }
        }

        private class WorkingMetadata : AttributeTableBuilder
        {
            public WorkingMetadata()
            {
                AddCallback(typeof(Map), b => b.AddCustomAttributes("Basemap", new CategoryAttribute("kept")));
            }
        }
    }
}
