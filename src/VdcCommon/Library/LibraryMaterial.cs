/*
 * Holds a material's colours, surface, physics and texture values as plain settable properties. As
 * a LibrarySettingsBase it also has a name, child items and a list of viewer ids, besides the
 * single ExternalId3d, which starts at -1.
 */
using System.Drawing;

namespace VdcCommon.Library
{
    public class LibraryMaterial : LibrarySettingsBase
    {
        /// <summary>
        /// The viewer's id of this material; -1 until the viewer holds it.
        /// </summary>
        public int ExternalId3d { get; set; } = -1;

        public Color Ambient { get; set; }
        public Color Color { get; set; }
        public Color Diffuse { get; set; }
        public Color Emission { get; set; }
        public Color Specular { get; set; }
        public float PhysicsFriction { get; set; }
        public float PhysicsRestitution { get; set; }
        public float Reflective { get; set; }
        public float Shininess { get; set; }
        public float Transparency { get; set; }
        public float defaultWidth { get; set; }
        public float defaultHeight { get; set; }
        public string Texture { get; set; }
    }
}
