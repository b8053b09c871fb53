/*
 * Looks up localized UI strings through whichever NLS service the DTM object implements, falling
 * back to a placeholder of the form ##key and, for numeric ids, to built-in default strings.
 */
using Interop.dtmMANAGERSatellite_01;
using Jigfdt.Fdt100;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.DtmIntegration
{
    internal class TextResources
    {
        private readonly IPrivateActiveXCommunication _privateActiveXCommunication;
        private readonly IDTMBaseServices _dtmBaseServices;
        private readonly DefaultStrings _defaultStrings;
        private readonly ILogService _logService;

        public TextResources(IDtm dtm, ILogService logService)
        {
            if (dtm == null)
                throw new ArgumentNullException("DTM");

            // Either cast may give null; if the DTM implements neither interface, every lookup
            // returns the placeholder.
            _privateActiveXCommunication = dtm as IPrivateActiveXCommunication;
            _dtmBaseServices = dtm as IDTMBaseServices;

            _defaultStrings = new DefaultStrings();
            _logService = logService;
        }

        public string TranslateText(int id)
        {
            var key = string.Format("UI_TEXT_{0}", id);
            var defaultKey = string.Format("##{0}", key);
            var result = TranslateText(key);
            // For id 12 the key is UI_TEXT_12; if the lookup comes back as ##UI_TEXT_12, the
            // built-in default for 12 is used instead.
            if (result == defaultKey)
                result = _defaultStrings.GetString(id);

            return result;
        }

        public string TranslateText(string key)
        {
            var defaultText = string.Format("##{0}", key);

            try
            {
                // The private ActiveX interface takes precedence when the DTM implements both.
                if (_privateActiveXCommunication != null)
                    defaultText = _privateActiveXCommunication.GetNLSString(key);
                else if (_dtmBaseServices != null)
                    defaultText = _dtmBaseServices.GetNLSString(key);
            }
            catch (Exception e)
            {
                // The exception is logged only when a log service was given, then swallowed, so
                // the placeholder is returned.
                if (_logService != null)
                    _logService.LogMessage(LogLevel.Error, "TextResources.TranslateText", e.ToString());
            }

            return defaultText;
        }
    }
}
