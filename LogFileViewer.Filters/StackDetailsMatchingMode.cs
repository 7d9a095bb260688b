namespace LogFileViewer.Filters
{
    /// <summary>
    /// Members take implicit values 0 to 3 in declaration order, so reordering changes them.
    /// </summary>
    public enum StackDetailsMatchingMode
    {
        Before,
        After,
        Inside,
        Outside,
    }
}
