/*
 * Encodes a direction as a sign: Up is -1 and Down is +1.
 */
namespace mayhem
{
    public enum TransitionDirection
    {
        Up = -1,
        Down = 1
    }
}
