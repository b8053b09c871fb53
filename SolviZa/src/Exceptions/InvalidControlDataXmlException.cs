/*
 * Declares a serializable exception for invalid control-data XML, offering the usual constructors
 * plus one that wraps a cause under a fixed message.
 */
using System;
using System.Runtime.Serialization;


namespace SolviZa.Exceptions
{

    [Serializable]
    public class InvalidControlDataXmlException : Exception
    {

        public InvalidControlDataXmlException()
        { }

        public InvalidControlDataXmlException(string message)
            : base(message)
        { }

        public InvalidControlDataXmlException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Takes only the underlying cause, keeping it as InnerException behind a preset message.
        /// </summary>
        public InvalidControlDataXmlException(Exception ex)
            : base("The provided XML for control data is invalid.", ex)
        { }

        protected InvalidControlDataXmlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

}
