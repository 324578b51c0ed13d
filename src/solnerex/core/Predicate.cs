/*
 * Declares a parameterless test that answers true or false.
 */
namespace solnerex.core
{
    public delegate bool Predicate();
}
