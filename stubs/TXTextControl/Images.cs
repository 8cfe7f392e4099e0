// Stand-in for the TX Text Control .NET library: images and text frames of a TextControl.
// An image is an embedded picture: the character ▣ (U+25A3) in Text, its RTF in the control's pictures.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum HorizontalAlignment { Left }
    public enum ImageInsertionMode { Inline }

    public delegate void ImageEventHandler(object sender, ImageEventArgs e);

    public class ImageEventArgs : EventArgs
    {
    }

    public class Image
    {
        internal string FileName;
        internal int Position = -1;

        public Image()
        {
        }

        public int ExportMaxResolution { get; set; }
        public int ExportCompressionQuality { get; set; }
        public int ExportFilterIndex { get; set; }
    }

    public class ImageCollection : IEnumerable
    {
        private readonly TextControl tc;

        internal ImageCollection(TextControl tc)
        {
            this.tc = tc;
        }

        // The image at the input position (or the one selected), or null.
        public Image GetItem()
        {
            string text = tc.Text;
            int at = tc.SelectionStart;
            if (at < text.Length && text[at] == TextControl.ObjectChar && tc.SelectionLength <= 1) return new Image { Position = at };
            return null;
        }

        // An image without a file asks for one, as the real control does.
        public void Add(Image image, HorizontalAlignment alignment, int textPosition, ImageInsertionMode insertionMode)
        {
            if (image.FileName == null)
            {
                using (var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff|All files|*.*" })
                {
                    if (dialog.ShowDialog(tc) != DialogResult.OK) return;
                    image.FileName = dialog.FileName;
                }
            }
            if (textPosition >= 0) tc.Select(textPosition, 0);
            string picture = PictureRtf(image.FileName);
            tc.SelectedText = TextControl.ObjectChar.ToString();
            tc.Pictures[TextControl.CountOf(tc.Text, TextControl.ObjectChar, 0, tc.SelectionStart) - 1] = picture;
            tc.ContentChanged();
        }

        private static string PictureRtf(string fileName)
        {
            using (var picture = System.Drawing.Image.FromFile(fileName))
            using (var png = new MemoryStream())
            {
                picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                int w = picture.Width, h = picture.Height;
                int wTwips = (int)(w * 1440 / Math.Max(1f, picture.HorizontalResolution));
                int hTwips = (int)(h * 1440 / Math.Max(1f, picture.VerticalResolution));
                var sb = new StringBuilder(@"{\pict\pngblip\picw" + w + @"\pich" + h + @"\picwgoal" + wTwips + @"\pichgoal" + hTwips + " ");
                foreach (byte b in png.ToArray()) sb.Append(b.ToString("x2"));
                return sb.Append("}").ToString();
            }
        }

        public int Count => tc.Pictures.Count;

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < tc.Pictures.Count; i++) yield return new Image();
        }
    }

    public class TextFrame
    {
    }

    public class TextFrameCollection
    {
        internal TextFrameCollection()
        {
        }

        // RichTextBox has no text frames, so the input position is never inside one.
        public TextFrame GetItem() => null;
    }
}
