/*
 * Says where message registration happens: in constructor/destructor, or on tab change.
 */
namespace SyreDor.Class
{
    public enum AQRegisterMsgMode
    {
        InConstructorDestructor = 0,
        InSelectedTabChanged = 1
    }
}
