using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design.Common
{
    /// <summary>
    /// Builds the designer's attribute table from every AttributeTableBuilder in the registering
    /// assembly, plus the descriptions documented in the runtime's embedded XML documentation.
    /// </summary>
    public class MetadataRegistrationBase
    {
        /// <summary>
        /// Appended to a runtime type's full name to resolve it, e.g. ", Esri.ArcGISRuntime, ...".
        /// </summary>
        protected string AssemblyFullName { get; set; }

        /// <summary>
        /// Manifest name of the embedded XML documentation of the runtime assembly.
        /// </summary>
        protected string XmlResourceName { get; set; }

        /// <summary>
        /// A builder that fails is reported through the Logger and left out of the table.
        /// </summary>
        protected virtual AttributeTable BuildAttributeTable()
        {
            AttributeTableBuilder builder = new AttributeTableBuilder();

            foreach (Type type in GetType().Assembly.GetTypes().Where(type => typeof(AttributeTableBuilder).IsAssignableFrom(type) && !type.IsAbstract))
            {
                try
                {
                    builder.AddTable(((AttributeTableBuilder)Activator.CreateInstance(type, true)).CreateTable());
                }
                catch (Exception ex)
                {
                    try
                    {
                        Logger.LogDesignerLoadFailure(type.FullName, ex);
                    }
                    catch (Exception)
                    {
                        // No Visual Studio to log to; the table goes on without this builder.
                    }
                }
            }

            AddDescriptions(builder);
            return builder.CreateTable();
        }

        private void AddDescriptions(AttributeTableBuilder builder)
        {
            Stream stream = GetType().Assembly.GetManifestResourceStream(XmlResourceName);
            if (stream == null)
                return;

            using (stream)
            {
                foreach (XElement member in XDocument.Load(stream).Descendants("member"))
                {
                    string name = (string)member.Attribute("name");
                    string summary = string.Join(" ", ((string)member.Element("summary") ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

                    if (name.StartsWith("T:"))
                    {
                        Type type = Type.GetType(name.Substring(2) + AssemblyFullName);
                        if (type != null)
                            builder.AddCustomAttributes(type, new DescriptionAttribute(summary));
                    }
                    else if (name.StartsWith("P:"))
                    {
                        int dot = name.LastIndexOf('.');
                        Type type = Type.GetType(name.Substring(2, dot - 2) + AssemblyFullName);
                        if (type != null)
                            builder.AddCustomAttributes(type, name.Substring(dot + 1), new DescriptionAttribute(summary));
                    }
                }
            }
        }
    }
}
