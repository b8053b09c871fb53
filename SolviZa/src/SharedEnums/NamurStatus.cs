/*
 * Status categories in which Ok and Disabled share 0, so at runtime they are one value and can't
 * be told apart.
 */
namespace SharedEnums
{
    internal enum NamurStatus
    {
        Ok = 0,
        Disabled = 0,
        MaintenanceRequired = 1,
        OutOfSpecification = 2,
        FunctionCheck = 3,
        Failure = 4,
        Unknown = 5,
        Info = 255,
    }
}
