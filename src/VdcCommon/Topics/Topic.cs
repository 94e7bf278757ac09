/*
 * A Comment with no members of its own.
 */
namespace VdcCommon.Topics
{
    public class Topic : Comment
    {
    }
}
