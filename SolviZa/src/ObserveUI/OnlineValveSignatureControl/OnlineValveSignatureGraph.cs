namespace SolviZa.ObserveUI.OnlineValveSignatureControl
{
    /// <summary>
    /// Control attributes
    /// </summary>
    public class OnlineValveSignatureInfo : GenericGraphControl.GenericGraphInfo
    {

    }

    /// <summary>
    /// Viewmodel for the online valve signature control, used to compose the linechart bindings.
    /// </summary>
    public class OnlineValveSignatureViewModel : GenericGraphControl.GenericGraphViewModel
    {
        
    }
}
