/*
 * A project item carrying its source file name and import parameters.
 */
namespace VdcCommon
{
    public interface IVdcImport : IVdcObject
    {
        string Filename { get; set; }
        string Parameters { get; set; }
    }
}
