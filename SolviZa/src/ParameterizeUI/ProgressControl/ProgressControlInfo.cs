/*
 * Layout information type for progress controls; it adds no members to FdtControlInfo.
 */
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.ProgressControl
{
    public class ProgressControlInfo : FdtControlInfo
    {
    }
}
