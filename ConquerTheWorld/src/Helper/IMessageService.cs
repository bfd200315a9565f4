/*
 * Contract taking a message string through ToastLong or ToastShort.
 */
namespace ConquerTheWorld.Helper
{
    public interface IMessageService
    {
        void ToastLong(string message);
        void ToastShort(string message);
    }
}
