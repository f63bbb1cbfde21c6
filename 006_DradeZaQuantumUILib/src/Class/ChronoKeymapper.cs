using DradeZa.Quantum.UILib.Attributes;

namespace DradeZa.Quantum.UILib.Class
{
    using BaseView;
    using Quantum.Core;
    using Wpf.Framework.BusinessObjects;

    // Base namespaces

    #region Delegates

    public delegate void ChronoKeyDownHandler(object Sender, KeyStructure keysPressed);

    #endregion
}
