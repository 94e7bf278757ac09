/*
 * Makes imports for the extensions it lists; the host checks the extension and AskCompatibility
 * before Import, and passes a null progress.
 */
using System.Collections.Generic;
using ProgressInfo;

namespace VdcCommon
{
    public interface IVdcImportFactory
    {
        string Id { get; set; }
        string Description { get; set; }
        List<string> Extensions { get; }
        IVdcImport CreateNewImport();
        IVdcImport Import(string Filename, string Parameters, IProgressCallback progress);
        bool AskCompatibility(string Filename);
    }
}
