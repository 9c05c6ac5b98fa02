/*
 * Declares a contract for vectors that expose a double Length.
 */
namespace RaltaTor
{
    public interface IVector
    {
        double Length { get; }
    }
}
