// Stand-in for Steamworks.NET (Steamworks.Callback<T>): a handler registered for a Steam event of
// type T. The stand-in client sends no such events, so a registered handler is kept but not called.
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>();
            callback.func = func;
            return callback;
        }
    }
}
