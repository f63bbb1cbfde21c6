/*
 * Provides static entry points that log a KeyboardMgmt debug line and then forward
 * keyboard-shortcut registration or removal for a view to
 * KeyboardAcceleratorManagerForOneView.Instance.
 */
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.Class
{
    //--------------------------------------------------------------------------------
    class AQKeyboard
    {
        //-----------------------------------------------------------
        public static void AddMyAccellerators(object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.KeyboardMgmt, "ShortCuts: AddMyAccelerators for: {0}", sender.GetType().Name);
            // sender.GetType() passes the runtime type of the view, not the declared object type.
            // A null sender would already throw at the GetType() in the log call above.
            KeyboardAcceleratorManagerForOneView.Instance.AddMyAccellerators(sender, sender.GetType());
        }

        //------------------------------------------------------------------------
        public static void AddMyAccellerators(string ownerName, object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.KeyboardMgmt, "ShortCuts: AddMyAccelerators(2) for: {0}", ownerName);
            KeyboardAcceleratorManagerForOneView.Instance.AddMyAccellerators(ownerName, sender, sender.GetType());
        }

        //-----------------------------------------------------
        public static void RemoveMyAccellerators(object sender, bool removeAll = true)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.KeyboardMgmt, "ShortCuts: RemoveMyAccellerators for: {0}", sender.GetType().Name);
            // removeAll defaults to true and is handed through unchanged to the manager.
            KeyboardAcceleratorManagerForOneView.Instance.RemoveMyAccellerators(sender, removeAll);
        }
        //------------------------------------------------------------------------
        public static void RemoveMyAccellerators(string ownerNamer, bool removeAll = true)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.KeyboardMgmt, "ShortCuts: RemoveMyAccellerators(2) not yet supported");
        }
    }
}
