using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace FireFormInterfaces
{
    /// <summary>
    /// A print layout of a form type: the filled PDF, or the pages sent to the printer.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);
        void Print(List<object> forms, PrintParameters parameters);
    }

    /// <summary>
    /// The file name of the template a print layout fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string fileName) => FileName = fileName;

        public string FileName { get; }
    }

    /// <summary>
    /// The value of one template field.
    /// </summary>
    public class FieldData
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public FieldData Clone() => new FieldData { Name = Name, Value = Value };
    }

    public class PrintParameters
    {
        public enum FormKindEnum
        {
            SingleForm,
            RecipientCopy,
        }

        public enum PrintTypeEnum
        {
            LaserScoring,
            Professional,
        }

        public FormKindEnum FormKind { get; set; }
        public PrintTypeEnum PrintType { get; set; }
        public bool IsDraft { get; set; }
        /// <summary>
        /// Where the output is moved, and how much it is resized, to fit forms already printed on
        /// the paper.
        /// </summary>
        public PointF PrePrintedOffset { get; set; }
        public SizeF PrePrintedSizeOffset { get; set; }
    }
}
