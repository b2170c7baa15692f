/*
 * Enums for sort order, tri-state flags and column width units; each begins with UnDefined, so it
 * is the default value.
 */
namespace JalsaLia.UI.Core.Controls {
    public enum SortOrder
    {
        UnDefined,
        None,
        Asc,
        Desc
    }
    public enum TriState
    {
        UnDefined,//0
        True,     //1
        False,    //2
    }

    public enum WidthUnit
    {
        UnDefined,
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }
}
