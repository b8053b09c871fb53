namespace SolviZa.DtmIntegrationFacets
{
    /// <summary>
    /// Offline test type codes as the DTM sends them; the same numbers as SharedEnums.OfflineTestType.
    /// </summary>
    internal enum nDtmTestType : ushort
    {
        nDtmTestTypeMultipoint = SharedEnums.OfflineTestType.Multipoint,
        nDtmTestTypeSignature = SharedEnums.OfflineTestType.ValveSignature,
        nDtmTestTypeDeadbandTest = SharedEnums.OfflineTestType.ValveDeadband,
        nDtmTestTypePst = SharedEnums.OfflineTestType.PartialStroke,
    }
}
