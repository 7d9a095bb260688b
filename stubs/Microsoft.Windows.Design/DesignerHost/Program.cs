// Stand-in for the XAML designer that hosts a design assembly: it loads the assembly, asks each
// IProvideAttributeTable in it for its table, prints each type's and property's attributes, and
// runs each DefaultInitializer named by a FeatureAttribute on a new item of its type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;

namespace DesignerHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Assembly design = Assembly.LoadFrom(args[0]);

            // This takes every non-abstract type that implements IProvideAttributeTable. The
            // framework's designer finds a design assembly's provider through the assembly's
            // ProvideMetadata attribute instead.
            foreach (Type provider in design.GetTypes().Where(type => typeof(IProvideAttributeTable).IsAssignableFrom(type) && !type.IsAbstract))
            {
                AttributeTable table = ((IProvideAttributeTable)Activator.CreateInstance(provider)).AttributeTable;

                foreach (Type type in table.AttributedTypes.OrderBy(type => type.FullName))
                {
                    Console.WriteLine(type.FullName);

                    foreach (KeyValuePair<string, Attribute[]> member in table.GetMembers(type).OrderBy(member => member.Key))
                    {
                        foreach (Attribute attribute in member.Value)
                            Console.WriteLine("  {0}{1}", member.Key.Length == 0 ? "" : member.Key + ": ", Describe(attribute));
                    }
                }

                foreach (Type type in table.AttributedTypes.OrderBy(type => type.FullName))
                {
                    foreach (FeatureAttribute feature in table.GetCustomAttributes(type).OfType<FeatureAttribute>().Where(feature => typeof(DefaultInitializer).IsAssignableFrom(feature.FeatureProviderType)))
                    {
                        ModelItem item = new ModelItem(Activator.CreateInstance(type));
                        ((DefaultInitializer)Activator.CreateInstance(feature.FeatureProviderType, true)).InitializeDefaults(item);
                        Console.WriteLine("new {0}", type.FullName);

                        foreach (KeyValuePair<string, object> value in item.ValuesSet)
                            Console.WriteLine("  {0} = {1}", value.Key, Format(value.Value));
                    }
                }
            }
        }

        private static string Describe(Attribute attribute)
        {
            IEnumerable<string> values = attribute.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Select(property => property.Name + "=" + Format(property.GetValue(attribute, null)));

            return attribute.GetType().Name.Replace("Attribute", "") + "(" + string.Join(", ", values) + ")";
        }

        /// <summary>
        /// A value's text: a list as its items, an object of another assembly as its set properties.
        /// </summary>
        private static string Format(object value)
        {
            if (value == null || value is string || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value is Type type ? type.Name : Convert.ToString(value);

            if (value is IEnumerable items)
                return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";

            PropertyInfo[] properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (value.GetType().Assembly == typeof(object).Assembly || properties.Length == 0)
                return value.ToString();

            IEnumerable<string> set = properties
                .Select(property => new { property.Name, Value = property.GetValue(value, null) })
                .Where(property => property.Value != null && !(property.Value is ICollection collection && collection.Count == 0))
                .Select(property => property.Name + "=" + Format(property.Value));

            return value.GetType().Name + " { " + string.Join(", ", set) + " }";
        }
    }
}
