/// <summary>
/// Holds one group name that the editor's tab buttons show.
/// </summary>
public class GroupReference
{
    public string Name = string.Empty;

    public GroupReference(string aName)
    {
        Name = aName;
    }
}
