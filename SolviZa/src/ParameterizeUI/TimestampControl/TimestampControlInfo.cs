using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.TimestampControl
{
    /// <summary>
    /// Layout XML entity for the <see cref="Theme.TimestampControl">timestamp control</see>.
    /// </summary>
    public class TimestampControlInfo : FdtControlInfo
    {
        ////*********************************************
        //// Constructors
        ////*********************************************

        /// <summary>
        /// Initializes a new instance of the <see cref="TimestampControlInfo"/> class.
        /// </summary>
        public TimestampControlInfo()
        {
        }
    }
}
