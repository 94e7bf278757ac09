// Stand-in for the viewer: an object of the Scene.
using System;
using System.IO;

namespace VidLibManaged
{
    public class VMObject
    {
        private string _modelFile;

        public VMObject(IntPtr id, string modelFile, ObjectGUID guid, VMAttributeM link)
        {
            Id = id;
            _modelFile = modelFile;
            Guid = guid;
            Link = link;
        }

        public IntPtr Id { get; private set; }
        public ObjectGUID Guid { get; private set; }

        /// <summary>
        /// The object's linked document; null when it has none.
        /// </summary>
        public VMAttributeM Link { get; private set; }

        public string ImportedFromFolder()
        {
            return Path.GetDirectoryName(_modelFile);
        }
    }
}
