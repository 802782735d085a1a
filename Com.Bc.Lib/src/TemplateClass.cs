namespace Com.Bc.Lib
{
    /// <summary>
    /// C# template class
    /// </summary>
    public class TemplateClass
    {
        public TemplateClass()
        {
        }
    }
}
