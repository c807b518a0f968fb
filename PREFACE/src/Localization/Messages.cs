// STAND-IN: the program's own text table is hidden and is not decoded here.
// Messages.Get returns the message id as text; it holds and decodes no string.
namespace Localization
{
    public static class Messages
    {
        public static string Get(int iId)
        {
            return iId.ToString();
        }
    }
}
