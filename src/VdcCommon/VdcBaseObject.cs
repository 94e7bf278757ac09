/*
 * Base project item: a settable parent link, and a PropertyChanged event that subclasses raise by
 * name; with no subscriber nothing is raised.
 */
using System.ComponentModel;

namespace VdcCommon
{
    public class VdcBaseObject : IVdcObject
    {
        public IVdcObject Parent { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
