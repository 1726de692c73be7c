/*
 * Renders a stamp as a PNG byte array. GenerateStamp gathers text lines: the stamp id, the short
 * date, the company, the current operator, then any job-cost fields set on the instance. It
 * measures the widest line to size a bitmap, draws a framed block and returns the encoded bytes.
 * The JC fields are plain state read at call time, so values left from an earlier stamp appear on
 * the next one unless they are reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Sage.Diagnostics;
using VelraZo.DMItems;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// Draws the stamp images put on documents (received, coding, reviewed, approved stamps): a
    /// framed block with the stamp's name, its date, the company, the operator and the job-cost
    /// values set in the JC* fields.
    /// </summary>
    public class StampGenerator
    {
        /// <summary>
        /// An empty value means its labelled line is left out.
        /// </summary>
        public string JCJob = "";
        public string JCExtra = "";
        public string JCCostCode = "";
        public string JCCategory = "";
        public string JCCommitment = "";

        private readonly DocumentManager _dm;

        public StampGenerator(DocumentManager dm)
        {
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "StampGenerator");
            _dm = dm;
        }

        /// <summary>
        /// The image (PNG) of stamp stampId dated date (an OLE date number, a DateTime or a date
        /// text; now when null), drawn in red when active, else in gray.
        /// </summary>
        public byte[] GenerateStamp(string stampId, bool active, object date, string companyName)
        {
            ArgumentValidator.ValidateNonEmptyString(stampId, "stampId", "StampGenerator.GenerateStamp");
            List<string> lines = new List<string>();
            lines.Add(stampId);
            // Formatted with the current culture's short date pattern, so the same date reads
            // differently on machines with other cultures.
            lines.Add(GetDate(date).ToString("d", CultureInfo.CurrentCulture));
            if (!string.IsNullOrEmpty(companyName))
                lines.Add(companyName);
            // With no settings or no current user, there is no operator line.
            DMOperator op = _dm.Settings == null ? null : _dm.Settings.OperatorList.CurrentUser;
            if (op != null)
                lines.Add(op.Name);
            AddLine(lines, "Job", JCJob);
            AddLine(lines, "Extra", JCExtra);
            AddLine(lines, "Cost code", JCCostCode);
            AddLine(lines, "Category", JCCategory);
            AddLine(lines, "Commitment", JCCommitment);

            // Pixel units keep the text 10 px high whatever the screen DPI.
            using (Font font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                int lineHeight = font.Height + 2;
                // Width starts at 40 px, and each line adds 12 px to its measured width for the 6
                // px left inset and the frame. A line measuring 87.3 px gives ceil 88 + 12 = 100.
                int width = 40;
                // A 1×1 bitmap only supplies a Graphics for measuring before the real size is
                // known.
                using (Bitmap measure = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(measure))
                {
                    foreach (string line in lines)
                        width = Math.Max(width, (int)Math.Ceiling(g.MeasureString(line, font).Width) + 12);
                }
                // Height is 10 px of padding plus one lineHeight per line: five lines with a
                // font.Height of 13 give 5 × 15 + 10 = 85.
                using (Bitmap image = new Bitmap(width, lines.Count * lineHeight + 10))
                using (Graphics g = Graphics.FromImage(image))
                using (Brush brush = new SolidBrush(active ? Color.DarkRed : Color.Gray))
                using (Pen pen = new Pen(brush, 2f))
                using (MemoryStream ms = new MemoryStream())
                {
                    g.Clear(Color.White);
                    // Inset by 1 px and shrunk by 3, so the 2 px pen stays inside the bitmap.
                    g.DrawRectangle(pen, 1, 1, image.Width - 3, image.Height - 3);
                    for (int i = 0; i < lines.Count; i++)
                        g.DrawString(lines[i], font, brush, 6f, 5f + i * lineHeight);
                    // ToArray copies the bytes out, so the result outlives the disposed stream and
                    // bitmap.
                    image.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        private static void AddLine(List<string> lines, string label, string value)
        {
            if (!string.IsNullOrEmpty(value))
                lines.Add(label + ": " + value);
        }

        private static DateTime GetDate(object date)
        {
            // Checks run in order: null or empty text gives now, a DateTime is returned as is, and
            // other text is parsed with the invariant culture. Text that fails to parse, and any
            // other value, is read as an OLE date number, where a fraction of .5 means noon.
            // Non-numeric text there throws FormatException, and numbers outside the OLE range
            // throw ArgumentException.
            if (date == null || (date is string && ((string)date).Length == 0))
                return DateTime.Now;
            if (date is DateTime)
                return (DateTime)date;
            if (date is string)
            {
                DateTime parsed;
                if (DateTime.TryParse((string)date, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                    return parsed;
            }
            return DateTime.FromOADate(Convert.ToDouble(date, CultureInfo.InvariantCulture));
        }
    }
}
