/*
 * Four placeholder enums, each holding only a None member with value zero.
 */
using MediaSources;

namespace CoverListView
{
    public enum ExtraType1
    {
        None = 0,
    }

    public enum ExtraType2
    {
        None = 0,
    }

    public enum ExtraType3
    {
        None = 0,
    }

    public enum ExtraType4
    {
        None = 0,
    }
}
