// Stand-in for the viewer's model importers: reads the plain text model files of Scene.
using System;
using System.IO;
using System.Linq;
using VidLibManaged;

public static class ModelIOM
{
    private const string Formats = "Text models|*.txt;*.mdl|Model lists|*.LST";

    /// <summary>
    /// The formats read, in file-dialog filter form.
    /// </summary>
    public static string GetSupportedFileFormats()
    {
        return Formats;
    }

    public static bool ProbeFileFormat(string file, ref string format, ref string description)
    {
        string pattern = "*" + Path.GetExtension(file).ToLower();
        string[] parts = Formats.Split('|');
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            if (parts[i + 1].ToLower().Split(';').Contains(pattern))
            {
                format = pattern.Substring(2);
                description = parts[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows nothing: an empty file name is a cancel, a missing file an error, and empty
    /// parameters become the importer's defaults.
    /// </summary>
    public static bool ImportConfigDialog(ref string file, ref string parameters, ref string error, ref bool cancel)
    {
        if (String.IsNullOrEmpty(file))
        {
            cancel = true;
            return false;
        }
        if (!File.Exists(file))
        {
            error = "File '" + file + "' not found";
            return false;
        }
        if (String.IsNullOrEmpty(parameters))
            parameters = "InitializeDefault:1";
        return true;
    }

    public static bool ImportFile(ref string file, object parent, ref string parameters, ref string error, ref IntPtr import)
    {
        import = Scene.Load(file, ref error);
        return import != IntPtr.Zero;
    }
}
