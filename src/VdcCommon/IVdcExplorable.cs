/*
 * Anything with a visibility flag that can be read and set.
 */
namespace VdcCommon
{
    public interface IVdcExplorable
    {
        bool IsVisible { get; set; }
    }
}
