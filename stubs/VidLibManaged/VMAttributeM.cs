// Stand-in for the viewer: an object's attribute; the Scene holds only linked documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VidLibManaged
{
    public class VMAttributeM
    {
        public string Value { get; set; }

        /// <summary>
        /// The linked documents of every object, or of the one given.
        /// </summary>
        public static IEnumerable<Tuple<VMObject, VMAttributeM>> FindAttributes(ObjectInfoAttribute.AttributeType type, VMObject under, bool recursive)
        {
            return Scene.Objects.Where(o => o.Link != null && (under == null || o == under))
                .Select(o => new Tuple<VMObject, VMAttributeM>(o, o.Link)).ToList();
        }
    }
}
