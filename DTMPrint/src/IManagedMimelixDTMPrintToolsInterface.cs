/*
 * Declares a COM-visible contract for methods that each take an output path, a title and chart
 * data passed as strings. Callers can reach the implementing class through this interface under a
 * fixed identity. The string arguments carry series values, column labels and limits, so their
 * text layout is an agreement between caller and implementer.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;

namespace DTMPrint
{
    /// <summary>
    /// The fixed GUID is the interface identity COM clients bind to, so changing it breaks clients
    /// built against the existing value.
    /// </summary>
    [Guid("661218EA-015A-4ED6-A89B-3BADCFFD6DAE")]
    public interface IManagedMimelixDTMPrintToolsInterface
    {
        void GenerateHistogramImage(string path, string valvePositionMonths, string valvePositionYears, string xColumns, string title);

        void GenerateOnlineSignatureImage(string path, string onlineSignatureOpeningPressure, string onlineSignatureClosingPressure, string xColumns, string yUnit, string title);

        /// <summary>
        /// This is the only method with a bool switch; the other methods take strings apart from
        /// the path and title.
        /// </summary>
        void GenerateOnlineValveSignaturePressureImage(string path, string series1data, string series1name, string series2data, string series2name, string xColumns, string yUnit, bool improved, string title);

        void GenerateOnlineValveSignatureCountersImage(string path, string series1data, string series1name, string series2data, string series2name, string xColumns, string yUnit, string title);

        void GenerateOnlineValveSignatureImprovedCountersImage(string path, string series1data, string series1name, string xColumns, string yUnit, string title);

        void GenerateSSDeviationTrendImage(string path, string ssDeviationHours, string ssDeviationDays, string ssDeviationMonths, string ssDeviationYears, string limit, string reference, string xColumns, string yUnit, string title);

        /// <summary>
        /// Unlike the other methods, this one also takes numeric arguments: the time values, a
        /// resolution and integer xmin and xmax.
        /// </summary>
        void GenerateAdvTrendImage(string path, string mindata, string maxdata, string avgdata,
            int timeDev, double timeCal, int resolution, int xmin, int xmax, string unit,
            string highLimit, string lowLimit, string warnLimit, string alarmLimit, string absAvgLabel, string title);
    }
}
