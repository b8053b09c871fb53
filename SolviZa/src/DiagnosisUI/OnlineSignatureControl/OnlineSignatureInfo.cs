using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OnlineSignatureControl
{
    /// <summary>
    /// Stores the panel settings for LayoutInformation parsing.
    /// </summary>
    public class OnlineSignatureInfo : GenericGraphInfo
    {
    }
}
