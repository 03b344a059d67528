/*
 * Stand-in for the FinalIK inverse-kinematics library (RootMotion.FinalIK). The game only imports
 * the namespace and calls nothing in it, so the namespace holds one internal placeholder type.
 */
namespace RootMotion.FinalIK
{
    internal static class Placeholder { }
}
