/*
 * Declares a contract whose implementers must provide a parameterless Dispose method.
 */
namespace NORMEMEX.Applications.Desktop
{
    public interface ICustomUserControl
    {
        void Dispose();
    }
}
