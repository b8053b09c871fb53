/*
 * Reuses the generic graph view model unchanged under its own type.
 */
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OnlineSignatureControl
{
    public class OnlineSignatureViewModel : GenericGraphViewModel
    {
    }
}
