namespace OMN3.Utils
{
    public interface IGetTotalMemory
    {
        /// <summary>
        /// The memory of the device in megabytes.
        /// </summary>
        int GetMemory();
    }
}
