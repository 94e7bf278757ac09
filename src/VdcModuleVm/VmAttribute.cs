/*
 * Data objects for overlay attributes. VmAttribute holds an attribute type id and a string value,
 * each wrapped in a NotifyObject that raises property change through the owner. VmAttributeSet
 * groups attributes for one object guid in an observable list. UpdateLinks matches AttributeTypeId
 * against URL types, and CollectFile sets Value by reflection.
 */
using VdcCommon;
using System.Linq.Expressions;

namespace VdcModuleVm
{
    public class VmAttribute : VdcBaseObject
    {
        public VmAttribute()
        {
            // Both values start as empty strings, so an unset attribute has an empty Value, which
            // CollectFile skips.
            _attributeTypeId = new NotifyObject<string>("",
                () => this.AttributeTypeId, this, RaisePropertyChanged);

            _value = new NotifyObject<string>("",
                () => this.Value, this, RaisePropertyChanged);
        }

        public string AttributeTypeId
        {
            get { return _attributeTypeId.Value; }
            set { _attributeTypeId.Value = value; }
        }
        private NotifyObject<string> _attributeTypeId;

        public string Value
        {
            get { return _value.Value; }
            set { _value.Value = value; }
        }
        private NotifyObject<string> _value;
    }


	public class VmAttributeSet : VdcBaseObject
	{
        public string VmObjectGuid { get; set; }
        public ObservableBindingList<VmAttribute> Attributes 
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public VmAttributeSet()
        {
            // Every new set starts with an empty list, so Attributes can be enumerated without a
            // null check unless it is replaced through the setter.
            Attributes = new ObservableBindingList<VmAttribute>();
        }

        private ObservableBindingList<VmAttribute> _attributes;

	}
}
