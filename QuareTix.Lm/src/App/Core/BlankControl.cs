/*
 * Declares an empty control that inherits LicensedControlBase without adding members.
 */
namespace App.Core
{
    internal class BlankControl : tnBvSkftbg0CTS1LTT.LicensedControlBase
    {
    }
}
