/*
 * Describes one attribute type of the VM model, copied from a native attribute-type record: its
 * value kind, origin, unit, allowed values and whether it is editable. Name is stored in a
 * NotifyObject so that changes to it can be reported.
 */
using VdcCommon;

namespace VdcModuleVm
{
    public partial class VmAttributeType : VdcUniqueBaseObject
    {
        public enum TypesEnum
        {
            TypeInt = 1,
            TypeFloat = 2,
            TypeString = 4,
            TypeStringSelect = 8,
            TypeURL = 16
        }

        public enum SourceEnum
        {
            TypeCore = 1,
            TypePlugin = 2,
            TypeCustom = 4,
        }

        private NotifyObject<string> _name;

        public VmAttributeType(VidLibManaged.VMFileLib_AttributeType t)
            : this()
        {
            AllowableValues = t.allowableValues;
            // Both enums are cast straight from the native numeric fields, so a number not listed
            // in an enum still casts and gives an unnamed enum value.
            AttributeType = (TypesEnum)t.attributeType;
            Editable = t.editable;
            Name = t.name;
            Source = (SourceEnum)t.source;
            Unit = t.unit;
        }

        public string AllowableValues { get; set; }
        public TypesEnum AttributeType { get; set; }
        public bool Editable { get; set; }

        public string Name
        {
            get { return _name.Value; }
            set { _name.Value = value; }
        }
        public SourceEnum Source { get; set; }
        public string Unit { get; set; }
    }
}
