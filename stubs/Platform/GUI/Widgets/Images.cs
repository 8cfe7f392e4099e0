// Stand-in for the workbench host: IXTADOR.AM.GUI.Resources (image descriptors from the manifest's
// image specs and named image registries backed by an ImageList). No art ships with the stand-in:
// every named image is a blank 16x16 placeholder.
//   ireg:Registry/Name          image Name of the registry Registry
//   pr:Group/Name               the plug-in's resource string for the key, if it is a spec; otherwise
//                               image Name of the registry "<pluginId>.Group"
//   overlay:{spec}+pos(x,y){spec}...  the first image with the others drawn over it; pos is a corner
//                               or side: tl, tc, tr, ml, mc, mr, bl, bc, br or topLeft ... bottomRight;
//                               (x,y) is an optional pixel offset.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Resources
{
    public abstract class ImageDescriptor
    {
        public static readonly ImageDescriptor Empty = new BlankImageDescriptor();
        private static readonly Dictionary<string, ImageDescriptor> cache = new Dictionary<string, ImageDescriptor>();

        public static ImageDescriptor FromXmlAttribute(string pluginId, string spec)
        {
            if (string.IsNullOrEmpty(spec))
                return Empty;
            string key = pluginId + "|" + spec;
            ImageDescriptor descriptor;
            if (!cache.TryGetValue(key, out descriptor))
                cache[key] = descriptor = Parse(pluginId, spec.Trim());
            return descriptor;
        }

        private static ImageDescriptor Parse(string pluginId, string spec)
        {
            if (spec.StartsWith("ireg:"))
            {
                string path = spec.Substring(5);
                int slash = path.LastIndexOf('/');
                return slash < 0 ? Empty : ImageListImageRegistry.Get(path.Substring(0, slash)).GetImageDescriptor(path.Substring(slash + 1));
            }
            if (spec.StartsWith("pr:"))
            {
                var plugin = string.IsNullOrEmpty(pluginId) ? null : Platform.PluginRegistry.GetPluginDescriptor(pluginId);
                string value = plugin == null ? null : plugin.GetResourceString(spec);
                if (value != null && (value.StartsWith("ireg:") || value.StartsWith("overlay:") || value.StartsWith("pr:")) && value != spec)
                    return FromXmlAttribute(pluginId, value);
                string path = spec.Substring(3);
                int slash = path.LastIndexOf('/');
                string group = slash < 0 ? "" : path.Substring(0, slash);
                string registry = string.IsNullOrEmpty(pluginId) ? group : group.Length == 0 ? pluginId : pluginId + "." + group;
                return ImageListImageRegistry.Get(registry).GetImageDescriptor(path.Substring(slash + 1));
            }
            if (spec.StartsWith("overlay:"))
                return OverlayImageDescriptor.Parse(pluginId, spec.Substring(8));
            return Empty;
        }

        public Image CreateImage() { return CreateImage(true); }

        /// <summary>The image; where there is none, a blank image if returnDefault, else null.</summary>
        public abstract Image CreateImage(bool returnDefault);

        internal static Image Blank(int width, int height)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.Transparent);
            return bitmap;
        }
    }

    internal class BlankImageDescriptor : ImageDescriptor
    {
        public override Image CreateImage(bool returnDefault) { return returnDefault ? Blank(16, 16) : null; }
    }

    public class ImageListImageDescriptor : ImageDescriptor
    {
        private readonly ImageListImageRegistry registry;

        internal ImageListImageDescriptor(ImageListImageRegistry registry, int index) { this.registry = registry; ImageIndex = index; }

        public int ImageIndex { get; private set; }

        public override Image CreateImage(bool returnDefault) { return registry.ImageList.Images[ImageIndex]; }
    }

    /// <summary>Named images in one ImageList; a name seen for the first time gets a placeholder.</summary>
    public class ImageListImageRegistry
    {
        private static readonly Dictionary<string, ImageListImageRegistry> registries = new Dictionary<string, ImageListImageRegistry>();
        private readonly Dictionary<string, ImageListImageDescriptor> descriptors = new Dictionary<string, ImageListImageDescriptor>();

        public ImageListImageRegistry()
        {
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        }

        /// <summary>The registry of the given name (made on first use); GUIPlugin.GetImageRegistry hands it out.</summary>
        public static ImageListImageRegistry Get(string name)
        {
            name = name ?? "";
            ImageListImageRegistry registry;
            if (!registries.TryGetValue(name, out registry))
                registries[name] = registry = new ImageListImageRegistry();
            return registry;
        }

        public ImageList ImageList { get; private set; }

        public ImageDescriptor GetImageDescriptor(string name)
        {
            ImageListImageDescriptor descriptor;
            if (!descriptors.TryGetValue(name, out descriptor))
            {
                ImageList.Images.Add(name, ImageDescriptor.Blank(16, 16));
                descriptors[name] = descriptor = new ImageListImageDescriptor(this, ImageList.Images.Count - 1);
            }
            return descriptor;
        }
    }

    internal class OverlayImageDescriptor : ImageDescriptor
    {
        private ImageDescriptor baseImage;
        private readonly List<Tuple<string, Point, ImageDescriptor>> overlays = new List<Tuple<string, Point, ImageDescriptor>>();

        /// <summary>Parses "{spec}+pos(x,y){spec}+pos{spec}...".</summary>
        internal static ImageDescriptor Parse(string pluginId, string text)
        {
            var result = new OverlayImageDescriptor();
            int i = 0;
            result.baseImage = FromXmlAttribute(pluginId, Braced(text, ref i));
            while (i < text.Length && text[i] == '+')
            {
                int open = text.IndexOf('{', i);
                if (open < 0)
                    break;
                string position = text.Substring(i + 1, open - i - 1).Trim();
                var offset = Point.Empty;
                int paren = position.IndexOf('(');
                if (paren >= 0)
                {
                    string[] xy = position.Substring(paren + 1).TrimEnd(')').Split(',');
                    offset = new Point(int.Parse(xy[0].Trim()), int.Parse(xy[1].Trim()));
                    position = position.Substring(0, paren).Trim();
                }
                i = open;
                result.overlays.Add(Tuple.Create(position, offset, FromXmlAttribute(pluginId, Braced(text, ref i))));
            }
            return result;
        }

        /// <summary>The text inside the balanced braces at i; i moves past the closing brace.</summary>
        private static string Braced(string text, ref int i)
        {
            while (i < text.Length && text[i] != '{') i++;
            int start = i + 1, depth = 0;
            for (; i < text.Length; i++)
            {
                if (text[i] == '{') depth++;
                else if (text[i] == '}' && --depth == 0) break;
            }
            string inner = start <= text.Length ? text.Substring(start, Math.Max(0, Math.Min(i, text.Length) - start)) : "";
            i++;
            return inner;
        }

        public override Image CreateImage(bool returnDefault)
        {
            Image result = baseImage.CreateImage(true);
            using (var g = Graphics.FromImage(result))
                foreach (var overlay in overlays)
                {
                    Image image = overlay.Item3.CreateImage(false);
                    if (image == null)
                        continue;
                    string p = overlay.Item1.ToLowerInvariant();
                    char v = p.StartsWith("top") ? 't' : p.StartsWith("bottom") ? 'b' : p.StartsWith("middle") || p == "center" ? 'm' : p.Length > 0 ? p[0] : 'b';
                    char h = p.EndsWith("left") ? 'l' : p.EndsWith("right") ? 'r' : p.EndsWith("center") ? 'c' : p.Length > 1 ? p[1] : 'r';
                    int x = h == 'l' ? 0 : h == 'r' ? result.Width - image.Width : (result.Width - image.Width) / 2;
                    int y = v == 't' ? 0 : v == 'b' ? result.Height - image.Height : (result.Height - image.Height) / 2;
                    g.DrawImage(image, x + overlay.Item2.X, y + overlay.Item2.Y, image.Width, image.Height);
                    image.Dispose();
                }
            return result;
        }
    }
}
