// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// A control or view that can let go of its view model.
    /// </summary>
    public interface IDtmUiArea
    {
        void ReleaseViewModelElement();
    }

    /// <summary>
    /// A control or view showing a view model of type TViewModel. The UiManager's templates create
    /// it, attach the view model and release it again through this interface.
    /// </summary>
    public interface IDtmUiArea<TViewModel> : IDtmUiArea
    {
        TViewModel ViewModelElement { get; }

        void AttachViewModelElement(TViewModel viewModelElement);
    }
}
