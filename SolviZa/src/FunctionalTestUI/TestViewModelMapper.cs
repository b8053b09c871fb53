/*
 * Extends ViewModelMapper for the functional test UI, passing its constructor arguments to the
 * base and keeping the base control-mapper registration unchanged.
 */
using SolviZa.DtmIntegration.Mapping;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DtmIntegration;

namespace SolviZa.FunctionalTestUI
{
    class TestViewModelMapper : ViewModelMapper
    {
        public TestViewModelMapper(DtmUiViewModel viewModel, TextResources textResources) : base(viewModel, textResources)
        {
        }

        /// <summary>
        /// Currently only calls the base implementation, so the registered control mappers match
        /// those of ViewModelMapper.
        /// </summary>
        protected override void RegisterControlMappers()
        {
            base.RegisterControlMappers();
        }
    }
}
