/*
 * Plain record for one placeable cell: its numeric index, plus the name, group and subgroup parsed
 * from its file.
 */
using System;

public class CellReference
{
    public int Index;   
    public string Name = string.Empty;
    public string Group = string.Empty;
    public string SubGroup = string.Empty;

    public CellReference(int aIndex, string aName, string aGroup, string aSubGroup)
    {
        Index   = aIndex;
        Name    = aName;
        Group   = aGroup;
        SubGroup = aSubGroup;
    }
}
