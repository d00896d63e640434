/*
 * Model that copies the serial string out of UserData once, at construction, into a readonly
 * field.
 */
using NwbqDLYCsRhOH9WR9Xh;
using QuareTix.Lm;

namespace Models.Serials
{
    internal class SerialHolder : ModelBase
    {
        internal readonly string serial;

        public SerialHolder(UserData userData)
        {
            serial = userData.Serial;
        }
    }

}
