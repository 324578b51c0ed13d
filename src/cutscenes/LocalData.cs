/*
 * A generic interface for objects that return a key of type T.
 */
namespace cutscenes
{
    public interface LocalData<T>
    {
        T GetKey ();
    }
}
