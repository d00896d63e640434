/*
 * Model holding one mutable text string, assigned by the constructor and replaceable through
 * SetText.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Text
{
    internal class TextHolder : ModelBase
    {
        private string text;

        internal TextHolder(string text)
        {
            SetText(text);
        }

        internal string GetText()
        {
            return text;
        }

        internal void SetText(string value)
        {
            text = value;
        }
    }

}
