namespace DradeZa.Quantum.UILib.Attributes
{
    // Base Namespaces
    using System;

    #region Attributes

    /* *******************************************************************************
     * Permet de rajouter au niveau du code un pseudonyme aux enums.
     * *******************************************************************************/
    internal class EnumStringAttribute : Attribute
    {
        /// <summary>
        /// The value is read through EnumString; the setter is protected, so only this class or
        /// derived ones can change it.
        /// </summary>
        public EnumStringAttribute(string value)
        {
            this.EnumString = value;
        }

        public string EnumString { get; protected set; }
    }

    #endregion
}
