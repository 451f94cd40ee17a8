/*
 * Reads a whole text file in the given encoding into a list of its lines.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Util
{
    public class FileOper
    {
        public static List<string> ReadLines(string path, Encoding encoding)
        {
            return File.ReadAllLines(path, encoding).ToList();
        }
    }
}
