// Stand-in for the DTM driver's COM interop (namespace Interop.dtmMANAGERSatellite_01), which is
// not here; written from its callers in SolviZa. Plain C# interfaces with only the members the
// code uses.

namespace Interop.dtmMANAGERSatellite_01
{
    /// <summary>
    /// Services the DTM object offers to its user controls: registration, items, texts, DTM state
    /// and the close request.
    /// </summary>
    public interface IDTMBaseServices
    {
        /// <summary>Returns true when the control got the data-set lock it asked for.</summary>
        bool RegisterActiveXControl(string progId, string invokeId, object control, bool lockDataSet);

        bool UnregisterActiveXControl(string invokeId, bool unlockDataSet);

        /// <summary>Returns the DTMInfo XML.</summary>
        string GetDTMInfo();

        object GetItem(string key);

        bool SetItem(string key, object value);

        /// <summary>Returns the text for the key, or "##" + key when there is none.</summary>
        string GetNLSString(string key);

        bool CloseRequest(string invokeId);
    }

    /// <summary>
    /// Private channel between the DTM and its controls; preferred over IDTMBaseServices for texts.
    /// </summary>
    public interface IPrivateActiveXCommunication
    {
        string GetNLSString(string key);
    }

    /// <summary>
    /// Implemented by a user control; the DTM calls it (possibly off the UI thread) to push an
    /// update: reason code and details (XML text or null).
    /// </summary>
    public interface IUpdateUI
    {
        void UpdateUI(int reason, object details);
    }
}
