/*
 * Layout entry for the position-info control; it adds nothing to FdtControlInfo.
 */
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    public class PositionInfoControlInfo : FdtControlInfo
    {
    }
}
