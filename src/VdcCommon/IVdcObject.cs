using System.ComponentModel;

namespace VdcCommon
{
    /// <summary>
    /// An item of the project tree; imports hang under the store's imported node, groups under
    /// their import or parent group.
    /// </summary>
    public interface IVdcObject : INotifyPropertyChanged
    {
        IVdcObject Parent { get; set; }
    }
}
