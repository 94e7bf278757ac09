/*
 * Marks a class with a serialization flag; only classes can carry it.
 */
using System;

namespace VdcCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class IsSerializedClassAttribute : Attribute
    {
        public IsSerializedClassAttribute(bool isSerialized)
        {
        }
    }
}
