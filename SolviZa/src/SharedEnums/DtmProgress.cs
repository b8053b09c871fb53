/*
 * Progress bounds from 0 to 100, with Hide at -1, outside that range.
 */
namespace SharedEnums
{
    internal enum DtmProgress
    {
        Hide = -1,
        Minimum = 0,
        Maximum = 100,
    }
}
