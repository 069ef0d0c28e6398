// Stands in for Steamworks.NET (namespace Steamworks): the overlay callback type. There is no Steam client,
// so a created Callback never fires.
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        /// <summary>Registers func for the callback; without a Steam client it is never called.</summary>
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
    }
}
