/*
 * Declares a lookup of one property value, as a string, by its name.
 */
namespace SolviZa.DtmIntegration
{
    internal interface IMimelixControlProperties
    {
        string GetPropertyValue(string name);
    }
}
