// Stand-in for the XAML designer framework's editing model (Microsoft.Windows.Design.Model,
// .Features): a ModelItem wraps a new object and sets its properties by name.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Metadata;

namespace Microsoft.Windows.Design.Model
{
    public class ModelItem
    {
        public ModelItem(object instance)
        {
            Instance = instance;
            Properties = new ModelPropertyCollection(this);
        }

        public object Instance { get; }

        public Type ItemType => Instance.GetType();

        public ModelPropertyCollection Properties { get; }

        /// <summary>
        /// Each value set through Properties, by property name, in the order set.
        /// </summary>
        public List<KeyValuePair<string, object>> ValuesSet { get; } = new List<KeyValuePair<string, object>>();
    }

    public class ModelPropertyCollection
    {
        private readonly ModelItem m_item;

        internal ModelPropertyCollection(ModelItem item)
        {
            m_item = item;
        }

        public ModelProperty this[PropertyIdentifier identifier] => this[identifier.Name];

        public ModelProperty this[string propertyName] => new ModelProperty(m_item, propertyName);
    }

    public class ModelProperty
    {
        private readonly ModelItem m_item;

        internal ModelProperty(ModelItem item, string name)
        {
            m_item = item;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// This SetValue returns nothing, while the framework's ModelProperty.SetValue returns the
        /// ModelItem for the value that was set.
        /// </summary>
        public void SetValue(object value)
        {
            m_item.ItemType.GetProperty(Name).SetValue(m_item.Instance, value, null);
            m_item.ValuesSet.Add(new KeyValuePair<string, object>(Name, value));
        }
    }

    public abstract class DefaultInitializer
    {
        public abstract void InitializeDefaults(ModelItem item);
    }
}

namespace Microsoft.Windows.Design.Features
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
            FeatureProviderType = featureProviderType;
        }

        public Type FeatureProviderType { get; }
    }
}
