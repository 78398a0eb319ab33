using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Fills copies of a PDF template's fields, one copy of every template page per call of
    /// ApplyDataToPage, and writes them out as one PDF or as one file a copy.
    /// </summary>
    public class Generate
    {
        private readonly byte[] _template;
        private readonly bool _isDraft;
        private readonly bool _flatten;
        private readonly List<byte[]> _copies = new List<byte[]>();

        /// <param name="flatten">true: the values become page content and no field is left;
        /// false: the fields stay fillable, renamed per copy so that each copy keeps its own.</param>
        public Generate(Stream template, bool isDraft, bool flatten)
        {
            using (var buffer = new MemoryStream())
            {
                template.CopyTo(buffer);
                _template = buffer.ToArray();
            }
            _isDraft = isDraft;
            _flatten = flatten;
        }

        /// <summary>
        /// Appends one filled copy of the template. A field takes the value of the item of its
        /// name; names the template lacks are skipped.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> data)
        {
            var reader = new PdfReader(_template);
            var output = new MemoryStream();
            var stamper = new PdfStamper(reader, output);
            var fields = stamper.AcroFields;
            foreach (var field in data.Where(f => fields.Fields.ContainsKey(f.Name)))
            {
                fields.SetField(field.Name, field.Value ?? "");
            }
            if (!_flatten)
            {
                foreach (var name in fields.Fields.Keys.ToList())
                {
                    fields.RenameField(name, $"{name}_copy{_copies.Count + 1}");
                }
            }
            if (_isDraft)
            {
                var font = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, false);
                for (var page = 1; page <= reader.NumberOfPages; page++)
                {
                    var size = reader.GetPageSizeWithRotation(page);
                    var canvas = stamper.GetOverContent(page);
                    canvas.BeginText();
                    canvas.SetFontAndSize(font, 120);
                    canvas.SetRgbColorFill(200, 200, 200);
                    canvas.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", size.Width / 2, size.Height / 2 - 40, 30);
                    canvas.EndText();
                }
            }
            stamper.FormFlattening = _flatten;
            stamper.Close();
            _copies.Add(output.ToArray());
        }

        /// <summary>
        /// Writes every appended copy, in order, as one PDF.
        /// </summary>
        public void Save(string path)
        {
            using (var file = File.Create(path))
            {
                var copy = new PdfCopyFields(file);
                foreach (var bytes in _copies)
                {
                    copy.AddDocument(new PdfReader(bytes));
                }
                copy.Close();
            }
        }

        /// <summary>
        /// Writes each appended copy to its own temporary PDF and returns the paths in order.
        /// </summary>
        public List<string> SaveToFiles()
        {
            return _copies.Select(bytes =>
            {
                var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
                File.WriteAllBytes(path, bytes);
                return path;
            }).ToList();
        }
    }
}
