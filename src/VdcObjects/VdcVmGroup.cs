/*
 * A viewer group in the project tree: a name, a viewer handle, and visibility and highlight flags
 * that raise PropertyChanged only on a real change.
 */
using System;
using VdcCommon;

namespace VdcObjects
{
    public class VdcVmGroup : VdcBaseObject
    {
        public VdcVmGroup()
        {
            // Groups start visible and not highlighted; the lambdas only supply the names
            // "IsVisible" and "IsHighlighted".
            _isVisible = new NotifyObject<bool>(true, () => this.IsVisible, this, RaisePropertyChanged);
            _isHighlighted = new NotifyObject<bool>(false, () => this.IsHighlighted, this, RaisePropertyChanged);
        }

        public string Name { get; set; }

        public bool IsVisible
        {
            get { return _isVisible.Value; }
            set { _isVisible.Value = value; }
        }
        private NotifyObject<bool> _isVisible;

        public bool IsHighlighted
        {
            get { return _isHighlighted.Value; }
            set { _isHighlighted.Value = value; }
        }
        private NotifyObject<bool> _isHighlighted;

        /// <summary>
        /// The viewer's handle of this group.
        /// </summary>
        public IntPtr obj;
    }
}
