// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): inline pictures and
// hyperlinks. A picture is one '\x01' character carrying an InlineShape (image bytes and size in
// points); a hyperlink is the run of characters carrying the same Hyperlink.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public class InlineShapes
    {
        private readonly Range range;
        internal InlineShapes(Range range) { this.range = range; }

        // The picture replaces the given Range (or this collection's range).
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            Range at = Range as Range ?? range;
            InlineShape shape = InlineShape.FromFile(FileName);
            at.story.Replace(at.start, at.end, new Fragment("\x01", new[] { new Mark(null, shape) }));
            return shape;
        }
    }

    public class InlineShape
    {
        internal const float MaxWidth = 450;
        internal byte[] Data;
        internal string ContentType;

        internal InlineShape(byte[] data, string contentType, float width, float height)
        {
            Data = data;
            ContentType = contentType;
            Width = width;
            Height = height;
        }

        internal float Width, Height;

        internal static string Sniff(byte[] d)
        {
            if (d.Length > 4 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') return "image/png";
            if (d.Length > 3 && d[0] == 0xFF && d[1] == 0xD8) return "image/jpeg";
            if (d.Length > 4 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F') return "image/gif";
            if (d.Length > 2 && d[0] == 'B' && d[1] == 'M') return "image/bmp";
            return null;
        }

        internal static string Extension(string contentType) =>
            contentType == "image/jpeg" ? ".jpg" : contentType == "image/x-emf" ? ".emf" : "." + contentType.Substring(6);

        // Reads a picture file; pictures other than PNG and JPEG are turned into PNG. The size is
        // the picture's own, scaled down to the text width as Word does.
        internal static InlineShape FromFile(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            string type = Sniff(data);
            float width = 96, height = 96;
            try
            {
                using (var image = Image.FromStream(new MemoryStream(data)))
                {
                    width = image.Width * 72f / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96);
                    height = image.Height * 72f / (image.VerticalResolution > 0 ? image.VerticalResolution : 96);
                    if (type != "image/png" && type != "image/jpeg")
                    {
                        var png = new MemoryStream();
                        image.Save(png, ImageFormat.Png);
                        data = png.ToArray();
                        type = "image/png";
                    }
                }
            }
            catch (Exception)
            {
                if (type == null) throw new IOException("Not a picture file: " + fileName);
            }
            if (width > MaxWidth)
            {
                height = height * MaxWidth / width;
                width = MaxWidth;
            }
            return new InlineShape(data, type, width, height);
        }
    }

    public class Hyperlinks
    {
        private readonly Range range;
        internal Hyperlinks(Range range) { this.range = range; }

        // The anchor (a Range, else this collection's range) gets TextToDisplay, or the address
        // when it is empty, and becomes the hyperlink.
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            Range at = Anchor as Range ?? range;
            string address = Arg.Get(Address, "");
            string sub = Arg.Get(SubAddress, "");
            var link = new Hyperlink(sub.Length > 0 ? address + "#" + sub : address);
            string text = Arg.Get(TextToDisplay, at.start == at.end ? address : at.Text);
            if (text != at.Text) at.Text = text;
            for (int i = at.start; i < at.end; i++)
                at.story.SetMark(i, new Mark(at.story.Marks[i].Style, link, at.story.Marks[i].Format));
            link.Range = new Range(at.story, at.start, at.end);
            return link;
        }
    }

    public class Hyperlink
    {
        internal Hyperlink(string address) { Address = address; }
        internal readonly string Address;
        public Range Range { get; internal set; }
    }
}
