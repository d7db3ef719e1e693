/*
 * The draw depth handed to the next popping label; callers raise it so newer labels draw on top.
 */
namespace efx
{
    public class DepthRecorder
    {
        public int depth;
    }
}
