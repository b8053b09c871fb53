/*
 * Defines an exception type whose only state is a message passed to the base Exception
 * constructor.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;

namespace QuavaNo
{
	public class ExtractingFailedException : Exception
	{
		public ExtractingFailedException(string message) : base(message)
		{
		}
	}
}
