// Stand-in for the viewer's configuration reader: reads a materials .ini, a section a material,
// colours as "R,G,B[,A]" (0..255), numbers and Texture under the material's property names.
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using VdcCommon.Library;

namespace VidLibManaged
{
    public static class VMConfig
    {
        public static LibraryCollection Load(string file)
        {
            LibraryCollection lib = new LibraryCollection();
            LibraryMaterial material = null;
            foreach (string raw in File.ReadAllLines(file.Replace('\\', '/')))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    material = new LibraryMaterial() { SettingsName = line.Substring(1, line.Length - 2) };
                    lib.Materials.ChildItems.Add(material);
                    continue;
                }
                if (material == null || equals < 0)
                    continue;

                string value = line.Substring(equals + 1).Trim();
                PropertyInfo property = typeof(LibraryMaterial).GetProperty(line.Substring(0, equals).Trim(),
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                    continue;
                if (property.PropertyType == typeof(Color))
                {
                    int[] c = value.Split(',').Select(v => int.Parse(v.Trim())).ToArray();
                    property.SetValue(material, Color.FromArgb(c.Length > 3 ? c[3] : 255, c[0], c[1], c[2]));
                }
                else if (property.PropertyType == typeof(float))
                    property.SetValue(material, float.Parse(value, CultureInfo.InvariantCulture));
                else if (property.PropertyType == typeof(string))
                    property.SetValue(material, value);
            }
            return lib;
        }
    }
}
