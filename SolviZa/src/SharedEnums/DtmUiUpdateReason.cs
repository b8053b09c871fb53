/*
 * Reasons for a UI update, numbered from 100 upward.
 */
namespace SharedEnums
{
    internal enum DtmUiUpdateReason
    {
        UpdateViewData = 100,
        Notify = 101,
        LoadLayout = 102,
    }
}
