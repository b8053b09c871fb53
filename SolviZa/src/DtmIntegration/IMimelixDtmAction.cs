/*
 * Declares an action id that an implementing type exposes for reading and setting.
 */
namespace SolviZa.DtmIntegration
{
    internal interface IMimelixDtmAction
    {
        SharedEnums.DtmActionId Action { get; set; }
    }
}
