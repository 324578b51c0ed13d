// Stand-in for the publisher SDK (AsmodeeNet.Utils): a builder of a REST request's data, which gives the data or
// what is wrong with it.
namespace AsmodeeNet.Utils
{
    public abstract class Builder<T>
    {
        public class BuilderErrors
        {
        }

        public abstract Either<T, BuilderErrors[]> Build();
    }
}
