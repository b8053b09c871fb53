using System.Linq;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OfflineTestGraphControl
{
    /// <summary>
    /// ViewModel class for OfflineTestGraph control. This class derives from GenericGraphViewModel to specify the model for
    /// Offline Test Graph's series objects.
    /// </summary>
    public class OfflineTestGraphViewModel : GenericGraphViewModel
    {
    }
}
