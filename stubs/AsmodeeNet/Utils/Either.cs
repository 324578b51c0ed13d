// Stand-in for the publisher SDK (AsmodeeNet.Utils): a value or an error.
namespace AsmodeeNet.Utils
{
    public class Either<TValue, TError>
    {
        public Either(TValue value)
        {
            Value = value;
        }

        public TValue Value { get; }
    }
}
