#if DD_UI || DD_UI_CLASSIC_WPF

using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using System;

namespace SolviZa.ParameterizeUI.PerformanceControl
{
    public class PerformanceControlViewModel : MimelixControlViewModel
    {
        private ControlDataInfo _data;
        private int _status;
        private string _statusText;
        private string _imageFileName;
        private string _imagePath;
        private bool _saveImage;
        private TextResources TextResources;

        internal PerformanceControlViewModel(TextResources tr)
        {
            TextResources = tr;
        }

        internal string Translate(string key)
        {
            return TextResources.TranslateText(key);
        }
        public ControlDataInfo Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value, PropertyNames.Data); }
        }

        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, PropertyNames.Status); }
        }
        public string StatusText
        {
            get { return _statusText; }
            set { SetProperty(ref _statusText, value, PropertyNames.StatusText); }
        }
        public string ImageFileName
        {
            get { return _imageFileName; }
            set { SetProperty(ref _imageFileName, value, PropertyNames.ImageFileName); }
        }
        public string ImagePath
        {
            get { return _imagePath; }
            set { SetProperty(ref _imagePath, value, PropertyNames.ImagePath); }
        }
        public bool SaveImage
        {
            get { return _saveImage; }
            set { SetProperty(ref _saveImage, value, PropertyNames.SaveImage); }
        }

        public static class PropertyNames
        {
            public const string Data = "data";
            public const string Status = "status";
            public const string StatusText = "statusText";
            public const string ImageFileName = "imageFileName";
            public const string ImagePath = "ImagePath";
            public const string SaveImage = "SaveImage";
        }
    }

    internal class PerformanceControlViewModelMapper : ViewModelControlMapper<PerformanceControlInfo, ControlDataInfo, PerformanceControlViewModel>
    {
        public TextResources TextResources;

        internal PerformanceControlViewModelMapper(TextResources tr)
        {
            this.TextResources = tr;
        }

        public override PerformanceControlViewModel CreateViewModel(PerformanceControlInfo layoutInfo)
        {
            var viewModel = new PerformanceControlViewModel(TextResources);
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, PerformanceControlViewModel controlViewModel)
        {
            controlDataInfo.EnsureXAttributesExist();

            if (controlDataInfo.Tag == "performanceControl")
            {
                int statusIndex = Array.FindIndex(controlDataInfo.XAttributes, w => w.Name.Equals("status"));
                controlViewModel.Status = (statusIndex >= 0) ? int.Parse(controlDataInfo.XAttributes[statusIndex].Value) : 5;
                int statusTextIndex = Array.FindIndex(controlDataInfo.XAttributes, w => w.Name.Equals("statusText"));
                controlViewModel.StatusText = (statusTextIndex >= 0) ? controlDataInfo.XAttributes[statusTextIndex].Value : "";
                int imageFileNameIndex = Array.FindIndex(controlDataInfo.XAttributes, w => w.Name.Equals("imageFileName"));
                if (imageFileNameIndex >= 0)
                {
                    string fileName = controlDataInfo.XAttributes[imageFileNameIndex].Value;
                    if (fileName.Length > 0)
                        controlViewModel.ImageFileName = fileName;
                }
                if (controlDataInfo.ImagePath != null)
                    controlViewModel.ImagePath = controlDataInfo.ImagePath;
                if (controlDataInfo.Value.Equals("SaveImage"))
                    controlViewModel.SaveImage = true;
            }
            else
            {
                controlViewModel.Data = controlDataInfo;
            }
        }
    }

    public class PerformanceControlInfo : FdtControlInfo {}
}
#endif
