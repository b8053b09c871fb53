/*
 * Reads a JSON firmware description, picks the entry for one board, decompresses its Base64 BZip2
 * image and writes it to a temporary file. Before parsing, SetKey rewrites each named object
 * opener so the object gets an "item" key and carries its name in a "key" field. The MD5 check
 * covers the decompressed image followed by six ASCII field names. The caller gets the path and
 * metadata joined by semicolons, or an empty string on rejection.
 */
using ICSharpCode.SharpZipLib.BZip2;
using System;

using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using System.Runtime.Serialization.Json;

using System.Security.Cryptography;

using System.Text;
using System.Text.RegularExpressions;



namespace QuavaNo
{
    [GuidAttribute("50DF61D7-B3B3-4B51-83C5-AF10DDDE3712")]
    public class QuavaNo : IManagedMimelixQuavaNoInterface

    {
        /// <summary>
        /// Returns e.g. "path;rev;ver;3;on" for one parameter with id 3 and value "on", and returns
        /// "" when the info tag is unknown, no entry matches the board, or the checksum differs.
        /// </summary>
        public string LoadBinary(string jsonfile, string board)
        {
            byte[] firmwareImage = null;
            FwItem itemdata = null;
            string result = "";

            string jsondata = File.ReadAllText(jsonfile);
            // Captures the quoted name before each ": {" so SetKey can rewrite it.
            Regex rx = new Regex("\\\"(.+)\\\": {");
            string outStr = rx.Replace(jsondata, SetKey);
 
            using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(outStr)))
            {
                var serializer = new DataContractJsonSerializer(typeof(FwItem));
                var root = (FwItem)serializer.ReadObject(ms);

                ms.Position = 0;
                var collectionSerializer = new DataContractJsonSerializer(typeof(FwItem[]));
                var collection = (FwItem[])collectionSerializer.ReadObject(ms);
                
                    // The info tag decides the shape: a single entry is used as it is, while a
                    // collection is searched by board.
                    if (root.info == "NDX Firmware")
                    {
                        itemdata = root;
                     
                    }
                    else if (root.info == "NDX Firmware Collection")
                    {
                        // There is no break, so if several entries share the board, the last one
                        // wins.
                        foreach (FwItem fwItem in collection)
                        {
                            if (fwItem.board == board)
                            {
                                itemdata = fwItem;
                            }
                        }
                        if (itemdata == null)
                        {
                            return "";
                        }

                        
                    }
                    else
                    {
                        return "";
                    }
                



            }


            // application_image holds Base64 text of a BZip2 stream, and both steps run in memory.
            BZip2InputStream b2Stream = new BZip2InputStream(new MemoryStream(Convert.FromBase64String(itemdata.application_image)));
            
            MemoryStream unpacked = new MemoryStream();


            int read;
            do
            {

                // ReadByte returns -1 only at the end of the stream, which ends the loop.
                read = b2Stream.ReadByte();


                if (read != -1)
                {

                    unpacked.WriteByte((byte)read);
                }
            }
            while (read != -1);





            firmwareImage = unpacked.ToArray();

            // Builds the checksum input in a separate stream, while firmwareImage alone is written
            // out.
            MemoryStream fw = new MemoryStream();
            
            fw.Write(firmwareImage, 0, firmwareImage.Length);

            // Casting each char gives ASCII bytes. The literal names, not the entry's values, are
            // appended in this fixed order, and md5sum must match exactly this sequence.
            byte[] board_Converted = "board".Select(c => (byte)c).ToArray();
            fw.Write(board_Converted, 0, board_Converted.Length);

            byte[] cpd_converted = "create_parameters".Select(c => (byte)c).ToArray();
            fw.Write(cpd_converted, 0, cpd_converted.Length);

            byte[] filesystem_converted = "filesystem".Select(c => (byte)c).ToArray();
            fw.Write(filesystem_converted, 0, filesystem_converted.Length);

            byte[] info_converted = "info".Select(c => (byte)c).ToArray();
            fw.Write(info_converted, 0, info_converted.Length);

            byte[] svnrev_converted = "svn_revision".Select(c => (byte)c).ToArray();
            fw.Write(svnrev_converted, 0, svnrev_converted.Length);

            byte[] ver_converted = "version".Select(c => (byte)c).ToArray();
            fw.Write(ver_converted, 0, ver_converted.Length);


            if (!CheckMD5Sum(fw.ToArray(), itemdata.md5sum))
            {
                return "";
            }
            
            // GetTempFileName creates an empty file, so OpenOrCreate reopens it and writing starts
            // at offset zero.
            result = System.IO.Path.GetTempFileName();

            using (FileStream fs = new FileStream(result, FileMode.OpenOrCreate))
            {


                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    // Bytes go straight to the FileStream; disposing the writer closes it.
                    fs.Write(firmwareImage, 0, firmwareImage.Length);

                }
            }

            result = result + ";" + itemdata.svn_revision;
            result = result + ";" + itemdata.version;


            // Each parameter adds an id and a value, so the fields after version always come in
            // pairs.
            if (itemdata.create_parameters != null)
            {
                foreach (FwParameter parameter in itemdata.create_parameters)
                {
                    result = result + ";" + parameter.id.ToString() + ";" + parameter.value;
                }
            }

            return result;


        }

        /// <summary>
        /// Decodes the Base64 sum to bytes, renders them as lowercase hex, and compares that text
        /// with the hex MD5 of binData. A malformed sum throws FormatException instead of returning
        /// false.
        /// </summary>
        private bool CheckMD5Sum(byte[] binData, string encodedSum)
        {
            bool retVal = false;
            if (binData == null)
            {
                return false;
            }
            using (MD5 md5Hash = MD5.Create())
            {
                byte[] data = Convert.FromBase64String(encodedSum);
                StringBuilder sBuilder = new StringBuilder();

                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("x2"));
                }

                string hash = sBuilder.ToString();
                if (VerifyMd5Hash(md5Hash, binData, hash))
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Public property names must equal the JSON keys, because the serializer binds by name.
        /// </summary>
        public class FwItem
        {
            public string board { get; set; }
            public FwParameter[] create_parameters { get; set; }
            public string filesystem { get; set; }
            public string info { get; set; }
            public string svn_revision { get; set; }
            public string version { get; set; }
            public string application_image { get; set; }
            public string md5sum { get; set; }


        }

        public class FwParameter
        {
            public int id { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// For "name": { it returns "item": { "key": "name", which keeps the brace and moves the
        /// name inside the object.
        /// </summary>
        private static string SetKey(Match m)
        {
            string key = m.Groups[1].ToString();
            return "\"item\": { \"key\": \"" + key + "\",";
        }

        /// <summary>
        /// Formats each of the 16 hash bytes as two lowercase hex digits, giving 32 characters.
        /// </summary>
        private string GetMd5Hash(MD5 md5Hash, byte[] binData)
        {
            byte[] data = md5Hash.ComputeHash(binData);
            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        private bool VerifyMd5Hash(MD5 md5Hash, byte[] binData, string hash)
        {
            string hashOfInput = GetMd5Hash(md5Hash, binData);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (0 == comparer.Compare(hashOfInput, hash))
            {
                return true;
            }
            else
            {
                return false;
            }


          }
    }
}
