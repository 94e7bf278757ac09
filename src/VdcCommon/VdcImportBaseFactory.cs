/*
 * Base for import factories: keeps the id, the description and a getter-only extensions list that
 * subclasses fill, and leaves creation, import and the compatibility check to subclasses.
 */
using System.Collections.Generic;
using ProgressInfo;

namespace VdcCommon
{
    public abstract class VdcImportBaseFactory : IVdcImportFactory
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public List<string> Extensions { get; } = new List<string>();
        public abstract IVdcImport CreateNewImport();
        public abstract IVdcImport Import(string Filename, string Parameters, IProgressCallback progress);
        public abstract bool AskCompatibility(string Filename);
    }
}
