/*
 * Name starts as an empty string, and changes are reported under "Name".
 */
using VdcCommon;

namespace VdcModuleVm
{
    public partial class VmAttributeType
    {
        public VmAttributeType()
        {
            _name = new NotifyObject<string>("", () => this.Name, this, RaisePropertyChanged);
        }
    }
}
