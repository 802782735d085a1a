/*
 * Declares an internal class TemplateClass2 whose only member is an empty public constructor.
 */
namespace Com.Bc.Lib
{
    class TemplateClass2
    {
        public TemplateClass2()
        {
        }
    }
}
