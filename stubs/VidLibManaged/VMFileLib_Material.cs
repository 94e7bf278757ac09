// Stand-in for the viewer's file library: a material as the viewer takes it.
namespace VidLibManaged
{
    public struct VMFileLib_Material
    {
        public VMFileLib_Color ambient;
        public VMFileLib_Color color;
        public VMFileLib_Color diffuse;
        public VMFileLib_Color emission;
        public VMFileLib_Color specular;
        public string name;
        public float physics_friction;
        public float physics_restitution;
        public float reflective;
        public float shininess;
        public string texture;
        public float transparency;
        public float defaultWidth;
        public float defaultHeight;
    }
}
