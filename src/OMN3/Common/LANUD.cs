namespace OMN3.Common
{
    /// <summary>
    /// An option that can be applied, by its name.
    /// </summary>
    public class LANUD
    {
        public LANUD(string aOption)
        {
            Option = aOption;
        }

        public string Option { get; }
    }
}
