/*
 * Maps every name of the enum type TEnum to one slot of a value array, so a value can be read or
 * written by its name or by that name's position in Enum.GetNames order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnumDictionary<TEnum, TObject> where TEnum : struct, IConvertible
{
    public TObject[] ValueTable;
    public List<string> EnumNameTable;

    public EnumDictionary() { ResetTables(); }

    public TObject this[string element_name]
    {
        // An unknown name gives IndexOf -1, and the array access then throws.
        get { return this[EnumNameTable.IndexOf(element_name)]; }
        set
        {
            this[EnumNameTable.IndexOf(element_name)] = value;
        }
    }

    public TObject this[int element_index]
    {
        get { return this.ValueTable[element_index]; }
        set { this.ValueTable[element_index] = value; }
    }

    void ResetTables()
    {
        EnumNameTable = new List<string>();
        EnumNameTable.AddRange(Enum.GetNames(typeof(TEnum)));

        ValueTable = new TObject[EnumNameTable.Count];
    }
}
