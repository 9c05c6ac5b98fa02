/*
 * Builds a square matrix of the given size, initialised to the identity with ones on the diagonal;
 * subclasses then overwrite Values.
 */
namespace RaltaTor
{
    public class OrthogonalMatrix : Matrix
    {
        public OrthogonalMatrix(uint rank) : base(rank, rank)
        {
            for (uint row = 0; row < rank; ++row)
            {
                for (uint column = 0; column < rank; ++column)
                {
                    Values[row][column] = (row == column ? 1.0f : 0.0f);
                }
            }
        }
    }
}
