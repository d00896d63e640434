using QuareTix.Lm.Properties;

namespace QuareTix.Lm.Models
{
    /// <summary>
    /// This object i the Model of a Seriennumber
    /// </summary>
    public class SerialNumber
    {
        readonly string Value;
        /// <summary>
        /// Overwrite the inplicit operator
        /// </summary>
        /// <param name="c"></param>
        public static implicit operator string(SerialNumber c)
        {
            return c.Value;
        }
        /// <summary>
        /// Overwrite the implicit operator
        /// </summary>
        /// <param name="s"></param>
        public static implicit operator SerialNumber(string s)
        {
            return new SerialNumber(s);
        }
        /// <summary>
        /// contruktor
        /// </summary>
        /// <param name="value"></param>
        public SerialNumber(
            string value
            )
        {
            Value = value;
        }
        /// <summary>
        /// overwrite th "Tostring()"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Value;
        }
    }
}
