/*
 * Declares a serializable exception for invalid layout XML, mirroring the usual constructor set
 * plus a cause-only overload.
 */
using System;
using System.Runtime.Serialization;


namespace SolviZa.Exceptions
{

    [Serializable]
    public class InvalidLayoutXmlException : Exception
    {
        public InvalidLayoutXmlException()
        { }

        public InvalidLayoutXmlException(string message)
            : base(message)
        { }

        public InvalidLayoutXmlException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// The caller supplies only the cause, which becomes InnerException beneath a preset layout
        /// message.
        /// </summary>
        public InvalidLayoutXmlException(Exception ex)
            : base("The provided XML for layout is invalid.", ex)
        { }

        protected InvalidLayoutXmlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

}
