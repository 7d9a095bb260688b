// Stand-in for the XAML designer framework's metadata store (Microsoft.Windows.Design.Metadata):
// builders collect attributes for a type and its properties, and a table answers them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design.Metadata
{
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    public delegate void AttributeCallback(AttributeCallbackBuilder builder);

    public sealed class AttributeCallbackBuilder
    {
        private readonly AttributeTableBuilder m_table;

        internal AttributeCallbackBuilder(AttributeTableBuilder table, Type callbackType)
        {
            m_table = table;
            CallbackType = callbackType;
        }

        public Type CallbackType { get; }

        public void AddCustomAttributes(params Attribute[] attributes) =>
            m_table.AddCustomAttributes(CallbackType, attributes);

        public void AddCustomAttributes(string memberName, params Attribute[] attributes) =>
            m_table.AddCustomAttributes(CallbackType, memberName, attributes);
    }

    public class AttributeTableBuilder
    {
        private readonly List<KeyValuePair<Type, AttributeCallback>> m_callbacks = new List<KeyValuePair<Type, AttributeCallback>>();
        private readonly Dictionary<Type, Dictionary<string, List<Attribute>>> m_attributes = new Dictionary<Type, Dictionary<string, List<Attribute>>>();

        public void AddCallback(Type type, AttributeCallback callback) =>
            m_callbacks.Add(new KeyValuePair<Type, AttributeCallback>(type, callback));

        public void AddCustomAttributes(Type type, params Attribute[] attributes) =>
            AddCustomAttributes(type, string.Empty, attributes);

        public void AddCustomAttributes(Type type, string memberName, params Attribute[] attributes)
        {
            if (!m_attributes.TryGetValue(type, out Dictionary<string, List<Attribute>> members))
                m_attributes[type] = members = new Dictionary<string, List<Attribute>>();

            if (!members.TryGetValue(memberName, out List<Attribute> list))
                members[memberName] = list = new List<Attribute>();

            list.AddRange(attributes);
        }

        public void AddTable(AttributeTable table)
        {
            foreach (Type type in table.AttributedTypes)
            {
                foreach (KeyValuePair<string, Attribute[]> member in table.GetMembers(type))
                    AddCustomAttributes(type, member.Key, member.Value);
            }
        }

        /// <summary>
        /// Runs the callbacks added so far, then returns what they and the direct calls added.
        /// </summary>
        public AttributeTable CreateTable()
        {
            // Every callback runs here, all at once, in the order added. The framework instead
            // calls a callback only when metadata for its type is first asked for.
            foreach (KeyValuePair<Type, AttributeCallback> callback in m_callbacks)
                callback.Value(new AttributeCallbackBuilder(this, callback.Key));

            m_callbacks.Clear();
            return new AttributeTable(m_attributes.ToDictionary(type => type.Key, type => type.Value.ToDictionary(member => member.Key, member => member.Value.ToArray())));
        }
    }

    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, Dictionary<string, Attribute[]>> m_attributes;

        internal AttributeTable(Dictionary<Type, Dictionary<string, Attribute[]>> attributes)
        {
            m_attributes = attributes;
        }

        public IEnumerable<Type> AttributedTypes => m_attributes.Keys;

        public IEnumerable<Attribute> GetCustomAttributes(Type type) => GetCustomAttributes(type, string.Empty);

        public IEnumerable<Attribute> GetCustomAttributes(Type ownerType, string memberName) =>
            m_attributes.TryGetValue(ownerType, out Dictionary<string, Attribute[]> members) && members.TryGetValue(memberName, out Attribute[] attributes) ? attributes : new Attribute[0];

        /// <summary>
        /// The type's attributed members by name; the type's own attributes stand under "".
        /// </summary>
        public IEnumerable<KeyValuePair<string, Attribute[]>> GetMembers(Type type) =>
            m_attributes.TryGetValue(type, out Dictionary<string, Attribute[]> members) ? members : Enumerable.Empty<KeyValuePair<string, Attribute[]>>();
    }

    public sealed class TypeIdentifier
    {
        public TypeIdentifier(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public sealed class PropertyIdentifier
    {
        public PropertyIdentifier(TypeIdentifier declaringTypeIdentifier, string name)
        {
            DeclaringTypeIdentifier = declaringTypeIdentifier;
            Name = name;
        }

        public TypeIdentifier DeclaringTypeIdentifier { get; }

        public string Name { get; }
    }
}
