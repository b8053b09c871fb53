/*
 * Tests that write firmware JSON files into a per-test temporary directory, pass them to
 * QuavaNo.LoadBinary and check the returned string split on ';'. Each JSON file is built by Entry,
 * saved by Write and, for the multi-board case, wrapped by Collection. Index 0 holds the path of
 * the extracted image, followed by the revision, the version and the id/value pairs of
 * create_parameters. An empty string is expected for an unknown board, a wrong md5 or an
 * unrecognised info value.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;
using Xunit;

namespace Positioner.Tests
{
    public class QuavaNoTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "quavano-" + Guid.NewGuid().ToString("N"));

        public QuavaNoTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Recursive, so the written JSON files go with the directory.
            Directory.Delete(_dir, true);
        }

        // One firmware object as the producer writes it: bzip2 + base64 image, md5 over the image and the field names.
        private static string Entry(byte[] image, string board, string version, string revision, string parameters, bool badMd5 = false)
        {
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                // The bzip2 stream is disposed before ToArray so that its final block is written;
                // ToArray still works on a closed MemoryStream.
                using (var bz = new BZip2OutputStream(ms)) bz.Write(image, 0, image.Length);
                compressed = ms.ToArray();
            }
            byte[] digest;
            using (var md5 = MD5.Create())
                digest = md5.ComputeHash(image.Concat(Encoding.ASCII.GetBytes("boardcreate_parametersfilesysteminfosvn_revisionversion")).ToArray());
            // Flipping every bit of the first byte guarantees that the digest no longer matches.
            if (badMd5) digest[0] ^= 0xFF;
            return "\"board\": \"" + board + "\",\n\"version\": \"" + version + "\",\n\"svn_revision\": \"" + revision + "\",\n" +
                   "\"create_parameters\": [" + parameters + "],\n" +
                   "\"application_image\": \"" + Convert.ToBase64String(compressed) + "\",\n" +
                   "\"md5sum\": \"" + Convert.ToBase64String(digest) + "\"\n";
        }

        private string Write(string json)
        {
            var file = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, json);
            return file;
        }

        private string Collection(bool badMd5 = false)
        {
            // Only the H7 entry takes badMd5, so the H6 entry stays valid either way.
            return Write("{\n\"info\": \"NDX Firmware Collection\",\n" +
                         "\"first\": {\n" + Entry(Encoding.ASCII.GetBytes("image-H6"), "H6", "1.0", "10", "{\"id\": 3, \"value\": \"a\"}") + "},\n" +
                         "\"second\": {\n" + Entry(Encoding.ASCII.GetBytes("image-H7"), "H7", "2.0", "20", "", badMd5) + "}\n}\n");
        }

        [Fact]
        public void SingleFirmwareIsExtractedWithItsRevisionVersionAndParameters()
        {
            // Byte values wrap past 255, so i = 37 gives 259, which becomes 3.
            var image = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            var file = Write("{\n\"info\": \"NDX Firmware\",\n" + Entry(image, "H7", "1.2.3", "4711", "{\"id\": 1, \"value\": \"x\"}, {\"id\": 2, \"value\": \"y\"}") + "}\n");

            // The board argument is "ignored", yet the single entry is still expected back.
            var parts = new QuavaNo.QuavaNo().LoadBinary(file, "ignored").Split(';');

            // The order is revision, version, then one id and one value for each parameter.
            Assert.Equal(new[] { "4711", "1.2.3", "1", "x", "2", "y" }, parts.Skip(1));
            Assert.Equal(image, File.ReadAllBytes(parts[0]));
            File.Delete(parts[0]);
        }

        [Fact]
        public void CollectionTakesTheEntryOfTheBoard()
        {
            var parts = new QuavaNo.QuavaNo().LoadBinary(Collection(), "H6").Split(';');

            Assert.Equal(new[] { "10", "1.0", "3", "a" }, parts.Skip(1));
            Assert.Equal("image-H6", File.ReadAllText(parts[0]));
            File.Delete(parts[0]);
        }

        [Fact]
        public void UnknownBoardOrMd5MismatchOrOtherInfoGiveEmptyResult()
        {
            Assert.Equal("", new QuavaNo.QuavaNo().LoadBinary(Collection(), "H9"));
            // The board exists, so the empty result comes from the md5 check alone.
            Assert.Equal("", new QuavaNo.QuavaNo().LoadBinary(Collection(badMd5: true), "H7"));
            Assert.Equal("", new QuavaNo.QuavaNo().LoadBinary(Write("{\n\"info\": \"Something else\"\n}\n"), "H7"));
        }
    }
}
