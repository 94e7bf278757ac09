namespace VdcCommon
{
    public class VdcStore : ObservableBindingList<IVdcObject>
    {
        public VdcStore()
        {
            ImportedNode = new VdcBaseObject();
        }

        /// <summary>
        /// The "Imported" node of the project tree.
        /// </summary>
        public IVdcObject ImportedNode { get; private set; }
    }
}
