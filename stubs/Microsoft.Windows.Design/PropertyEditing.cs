// Stand-in for the XAML designer framework's property-grid attributes
// (Microsoft.Windows.Design.PropertyEditing, and the toolbox category): each keeps what it is given.
using System;

namespace Microsoft.Windows.Design
{
    public sealed class ToolboxCategoryAttribute : Attribute
    {
        public ToolboxCategoryAttribute(string categoryPath, bool alwaysShows)
        {
            CategoryPath = categoryPath;
            AlwaysShows = alwaysShows;
        }

        public string CategoryPath { get; }

        public bool AlwaysShows { get; }
    }
}

namespace Microsoft.Windows.Design.PropertyEditing
{
    /// <summary>
    /// Only the three fixed tokens exist here, and each carries just a name. The framework's
    /// PropertyOrder is an ordering token that can be compared, and it can create tokens placed
    /// before or after another one.
    /// </summary>
    public sealed class PropertyOrder
    {
        private readonly string m_name;

        private PropertyOrder(string name)
        {
            m_name = name;
        }

        public static PropertyOrder Early { get; } = new PropertyOrder("Early");

        public static PropertyOrder Default { get; } = new PropertyOrder("Default");

        public static PropertyOrder Late { get; } = new PropertyOrder("Late");

        public override string ToString() => m_name;
    }

    public sealed class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(PropertyOrder order)
        {
            Order = order;
        }

        public PropertyOrder Order { get; }
    }

    public sealed class NumberRangesAttribute : Attribute
    {
        public NumberRangesAttribute(double? hardMinimum, double? minimum, double? maximum, double? hardMaximum, bool? canBeAuto)
        {
            HardMinimum = hardMinimum;
            Minimum = minimum;
            Maximum = maximum;
            HardMaximum = hardMaximum;
            CanBeAuto = canBeAuto;
        }

        public double? HardMinimum { get; }

        public double? Minimum { get; }

        public double? Maximum { get; }

        public double? HardMaximum { get; }

        public bool? CanBeAuto { get; }
    }

    public sealed class NumberFormatAttribute : Attribute
    {
        public NumberFormatAttribute(string formatString, int? precision, double? scale)
        {
            FormatString = formatString;
            Precision = precision;
            Scale = scale;
        }

        public string FormatString { get; }

        public int? Precision { get; }

        public double? Scale { get; }
    }

    public sealed class AlternateContentPropertyAttribute : Attribute
    {
    }

    public sealed class NewItemTypesAttribute : Attribute
    {
        public NewItemTypesAttribute(params Type[] types)
        {
            Types = types;
        }

        public Type[] Types { get; }
    }
}
