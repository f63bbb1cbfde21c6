/*
 * DRCAccessRace gives a lazily created shared instance of the race data manager from
 * DRCAccessRaceTemp.
 */
namespace SyreDor.DataAccess {
    public class DRCAccessRace : DRCAccessRaceTemp {
        private static DRCAccessRace m_Instance;

        public static DRCAccessRace Instance {
            get {
                return m_Instance ?? (m_Instance = new DRCAccessRace());
            }
        }

        public DRCAccessRace() {
        }
    }
}
