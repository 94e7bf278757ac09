/*
 * A type with no members or state of its own.
 */
namespace VdcObjects
{
    public class BoundingBox
    {
    }
}
