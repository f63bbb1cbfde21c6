/*
 * Defines the set of contact inputs and the open, closed or automatic setting a contact takes.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum Contact
    {
        TouchPad,
        Platform,
        B1,
        B2,
        B3,
        Start,
        Backup,
        Invalid
    } //ADB_Contact
    public enum ContactCfg
    {
        NormalyOpen,
        NormalyClose,
        Auto
    } //ADB_ContactCfg
}
