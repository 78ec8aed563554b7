/*
 * Turns each entry collected by an error aggregator into a message in the ESPRIT event window.
 * Each message gets a type based on its error level and a source label naming the import.
 */
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Errors;
using Esprit;
using DRATEREX.MiviNorExtension.Properties;

namespace DRATEREX.MiviNorExtension.UI
{
    class EspritErrorReporter
    {
        private readonly EventWindow _espritEventWindow;

        public EspritErrorReporter(EventWindow espritEventWindow)
        {
            _espritEventWindow = espritEventWindow;
        }

        public void ReportErrors(ErrorAggregator errorAggregator, string toolName)
        {
            foreach (var logMessage in errorAggregator.Errors)
            {
                // Fatal and Error both map to the error type, Warning maps to the warning type,
                // and any other level maps to info.
                var messageType = logMessage.ErrorLevel == ErrorLevel.Fatal
                    || logMessage.ErrorLevel == ErrorLevel.Error
                    ? EspritConstants.espMessageType.espEMPError
                    : logMessage.ErrorLevel == ErrorLevel.Warning
                        ? EspritConstants.espMessageType.espWARNING
                        : EspritConstants.espMessageType.espINFO;

                // The label is rebuilt for each message. A tool name "T" gives the caption
                // followed by " (T)", and a null or empty name leaves the caption alone.
                string location = Resources.MiviNorImport;
                if (!string.IsNullOrEmpty(toolName))
                {
                    location += @" (" + toolName + @")";
                }
                _espritEventWindow.AddMessage(messageType,
                                              location,
                                              logMessage.Message);
            }
        }
    }
}
