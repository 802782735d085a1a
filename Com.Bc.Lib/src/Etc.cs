/*
 * Declares an internal class Etc whose only member is an empty public constructor.
 */
namespace Com.Bc.Lib
{
    class Etc
    {
        public Etc()
        {
        }

    }
}
