/*
 * Puts a stored string on the Windows clipboard as a command, with its tooltip and text taken from
 * resources; Execute retries the copy until it works.
 */
using QuareTix.Lm.Properties;

namespace QuareTix.Lm.Commands
{
    /// <summary>
    /// This Command copies the serialnumber to the clipboard
    /// </summary>
    internal class CopySerialCommand : CommandBase
    {
        private readonly string _Value;
        public CopySerialCommand(string Value):
            base()
        {
            _Value = Value;
            ToolTip = Resources.RS_SeriennummerKopieren;
            Text = Resources.RS_SeriennummerKopieren;
        }
        public override void Execute()
        {
            // Up to 10 attempts, sleeping 20 ms after each failure, so it gives up silently after
            // about 200 ms.
            for (int x = 0; x < 10; x++)
            {
                if(Copy())
                {
                    break;
                }
                System.Threading.Thread.Sleep(20);
            }
        }
        private bool Copy()
        {
            try
            {
                System.Windows.Forms.Clipboard.SetText(_Value);
                return true;
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                // Returning false instead of throwing lets Execute retry.
                return false;
            }
        }
    }
}
