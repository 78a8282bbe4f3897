/// <summary>
/// Untagged is member 0, so it is the value of an unset ToolType field.
/// </summary>
public enum ToolType
{
    Untagged,
    CanOpen,
    CanRead
}
