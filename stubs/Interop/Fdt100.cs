// Stand-in for the FDT 1.x COM interop (namespace Jigfdt.Fdt100), which is not here; written from
// its callers in SolviZa. Plain C# interfaces with only the members the code uses.

namespace Jigfdt.Fdt100
{
    /// <summary>
    /// The DTM object handed to a user control. The project only passes it around and casts it to
    /// the DTM driver's service interfaces (Interop.dtmMANAGERSatellite_01).
    /// </summary>
    public interface IDtm
    {
    }

    /// <summary>
    /// Implemented by a DTM user control; the frame calls Init after creating it and
    /// PrepareToRelease before releasing it.
    /// </summary>
    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);

        bool PrepareToRelease();
    }
}
