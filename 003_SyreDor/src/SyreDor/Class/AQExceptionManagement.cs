/*
 * Callback signature for exception notifications: an integer sender plus event arguments.
 */
namespace SyreDor.Class
{
    public delegate void ExceptionEvent(int sender, ExceptionEventArgs e);
}
