/*
 * Creates an AQSound lazily on the first read of Instance, then keeps returning that stored
 * object.
 */
namespace SyreDor.Class 
{
    public class AQSoundAccess
    {
        private static AQSound m_Instance = null;

        public static AQSound Instance
        {
            get => m_Instance ?? (m_Instance = new AQSound());
        }
   }
}
