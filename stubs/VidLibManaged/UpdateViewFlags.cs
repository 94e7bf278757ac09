// Stand-in for the viewer: what a view update refreshes.
namespace VidLibManaged
{
    public enum UpdateViewFlags
    {
        RefreshModelAttributesAndStates = 1
    }
}
