// Stand-in for the Infragistics WinForms controls: each area's types are added in a file of their own.
namespace Infragistics.Win
{
}
