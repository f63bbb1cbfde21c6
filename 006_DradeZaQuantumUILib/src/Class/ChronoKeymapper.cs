using DradeZa.Quantum.UILib.Attributes;

namespace DradeZa.Quantum.UILib.Class
{
    using BaseView;
    using Wpf.Framework.Log;
    using Quantum.Core;
    using Wpf.Framework.BusinessObjects;
    using Wpf.Framework.Commands;
    using Wpf.Framework.UI.Localization;

    // Base namespaces

    #region Delegates

    public delegate void ChronoKeyDownHandler(object Sender, KeyStructure keysPressed);

    #endregion
}
