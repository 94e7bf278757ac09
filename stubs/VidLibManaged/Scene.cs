// Stand-in for the 3D viewer (a renderer): the one scene it keeps in memory, computed from the
// model files it is given. A model file is plain text, one object a line:
// "group path;object GUID[;linked document]".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VidLibManaged
{
    public static class Scene
    {
        public class Import
        {
            public IntPtr Handle;
            public List<Group> Groups = new List<Group>();
            public List<VMObject> Objects = new List<VMObject>();
        }

        public class Group
        {
            public IntPtr Handle;
            public string Name;
            public bool Visible = true;
            public bool Highlighted;
        }

        public static List<Import> Imports;
        public static CameraPosition Camera;
        public static CameraPosition Home;
        public static List<CameraPosition> NavigationSteps;
        public static string ClipPlanes;
        public static Dictionary<int, VMFileLib_Material> Materials;
        public static string LastModel;
        public static Control View;
        private static int _nextHandle;
        private static int _nextObject;

        static Scene()
        {
            Clear();
        }

        /// <summary>
        /// Empties the scene, as a new viewer starts.
        /// </summary>
        public static void Clear()
        {
            Imports = new List<Import>();
            Camera = new CameraPosition();
            Home = new CameraPosition();
            NavigationSteps = new List<CameraPosition>();
            ClipPlanes = null;
            Materials = new Dictionary<int, VMFileLib_Material>();
            LastModel = null;
            _nextHandle = 0;
            _nextObject = 0;
        }

        public static IEnumerable<VMObject> Objects
        {
            get { return Imports.SelectMany(i => i.Objects); }
        }

        public static Group FindGroup(IntPtr handle)
        {
            return Imports.SelectMany(i => i.Groups).FirstOrDefault(g => g.Handle == handle);
        }

        /// <summary>
        /// Adds the file's import to the scene; IntPtr.Zero with the error when it can't be read.
        /// </summary>
        public static IntPtr Load(string file, ref string error)
        {
            if (!File.Exists(file))
            {
                error = "File '" + file + "' not found";
                return IntPtr.Zero;
            }

            Import import = new Import() { Handle = new IntPtr(++_nextHandle) };
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(';');
                if (parts.Length < 2)
                    continue;
                string name = parts[0].Trim();
                Group group = import.Groups.FirstOrDefault(g => g.Name == name);
                if (group == null)
                {
                    group = new Group() { Handle = new IntPtr(++_nextHandle), Name = name };
                    import.Groups.Add(group);
                }
                VMAttributeM link = (parts.Length > 2) ? new VMAttributeM() { Value = parts[2].Trim() } : null;
                import.Objects.Add(new VMObject(new IntPtr(++_nextObject), file, new ObjectGUID(parts[1].Trim()), link));
            }

            if (import.Objects.Count == 0)
            {
                error = "File '" + file + "' holds no object";
                return IntPtr.Zero;
            }
            Imports.Add(import);
            LastModel = file;
            return import.Handle;
        }
    }
}
