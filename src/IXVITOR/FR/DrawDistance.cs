/*
 * Pairs a text description with a far clip plane distance.
 */
namespace IXVITOR.FR
{
    public class DrawDistance
    {
        public string Description;
        public float FarClipPlane;
    }
}
