/*
 * Exposes the designer attribute table for the runtime assembly, taking the assembly name suffix
 * and the XML resource name from one runtime type.
 */
using System;
using System.Reflection;
using Esri.ArcGISRuntime.Design.Types;
using Microsoft.Windows.Design.Metadata;

namespace Esri.ArcGISRuntime.Design
{
    public class MetadataRegistration : Common.MetadataRegistrationBase, IProvideAttributeTable
    {
        public MetadataRegistration()
        {
            Type type = EsriTypes.ArcGISRuntimeEnvironmentType;
            AssemblyName assemblyInfo = type.Assembly.GetName();
            AssemblyFullName = ", " + assemblyInfo.FullName;

            // For a type in namespace N from an assembly named A, this yields N.Design.A.xml.
            XmlResourceName = type.Namespace + ".Design." + assemblyInfo.Name + ".xml";
        }

        public AttributeTable AttributeTable
        {
            get
            {
                return BuildAttributeTable();
            }
        }
    }
}
