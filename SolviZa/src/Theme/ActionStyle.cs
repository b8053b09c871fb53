/*
 * Action styles numbered from 1, so default(ActionStyle), which is 0, names no member.
 */
namespace SolviZa.Theme
{
    public enum ActionStyle
    {
        Primary = 1,
        Secondary = 2,
    }
}
