using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OnlineValveSignatureControl
{
    /// <summary>
    /// Stores the panel settings for LayoutInformation parsing.
    /// </summary>
    public class OnlineValveSignatureInfo : GenericGraphInfo
    {
    }
}
