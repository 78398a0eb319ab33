// Stand-in for the renderer that sends page files to a printer, a device these machines lack.
// PrintPdf copies each file into the spool folder named by the environment variable PRINT_SPOOL
// (a folder under the temp folder when unset) and writes one line per file with the offsets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace FireFormRenderer
{
    public class Render
    {
        private readonly List<string> _files;
        private readonly PointF _offset;
        private readonly SizeF _sizeOffset;

        public Render(List<string> files, PointF offset, SizeF sizeOffset)
        {
            _files = files;
            _offset = offset;
            _sizeOffset = sizeOffset;
        }

        public void PrintPdf()
        {
            var spool = Environment.GetEnvironmentVariable("PRINT_SPOOL") ?? Path.Combine(Path.GetTempPath(), "fireform-spool");
            Directory.CreateDirectory(spool);
            foreach (var file in _files)
            {
                var target = Path.Combine(spool, Path.GetFileName(file));
                File.Copy(file, target, true);
                Console.WriteLine($"printed {target} offset {_offset.X},{_offset.Y} size offset {_sizeOffset.Width},{_sizeOffset.Height}");
            }
        }
    }
}
