/*
 * Supplies the program's version as text through the dependency service.
 */
namespace OMN3.Utils
{
    public interface IAppVersion
    {
        string GetVersion();
    }
}
