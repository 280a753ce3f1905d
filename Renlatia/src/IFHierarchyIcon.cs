/// <summary>
/// Icon API for hierarchy display
/// </summary>
public interface IFHierarchyIcon
{

    /// <summary>
    /// Path for editor custom script icon
    /// </summary>
    string EditorIconPath { get; }

}
