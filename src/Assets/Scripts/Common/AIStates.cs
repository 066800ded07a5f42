/*
 * Behaviour states for the shark AI, each with a fixed explicit number.
 */
namespace Assets.Scripts.Common
{
    public enum AIStates
    {
        Idle = 4,
        Patroling = 1,
        Attacking = 2,
        Chasing = 3,
        Dead = 5,
        Stunned = 6
    }
}
