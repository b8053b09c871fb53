/*
 * Declares the contract, with a fixed interface GUID, for requesting firmware extraction.
 */
using System;

using System.Runtime.InteropServices;

namespace QuavaNo
{
    [Guid("F407A341-2825-40B5-B15A-A31ADD847004")]
    public interface IManagedMimelixQuavaNoInterface
    {


        string LoadBinary(string jsonfile, string board);
    }
}
