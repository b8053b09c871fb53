/*
 * Test type codes: the tests take 3 to 6 and the other kinds take 30 to 32.
 */
namespace SharedEnums
{
    internal enum OfflineTestType
    {
        Multipoint = 3,
        ValveSignature = 4,
        ValveDeadband = 5,
        PartialStroke = 6,
        OnlineSignature = 30,
        Histogram = 31,
        SSDeviationTrend = 32,
    }
}
