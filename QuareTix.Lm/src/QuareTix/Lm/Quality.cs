/*
 * Declares an empty class in this namespace, with no members.
 */
namespace QuareTix.Lm
{
    class Quality
    {

    }
}
