/*
 * Mutable model holding an ItemKind, a name and a description, each exposed through its own get
 * and set method.
 */
using NwbqDLYCsRhOH9WR9Xh;
using YUW92oKQl1aKFgYqf5e;

namespace Models.Items
{
    internal class LabeledItem : ModelBase
    {
        private ItemKind kind;

        private string name;

        private string description;

        public ItemKind GetKind()
        {
            return kind;
        }

        public void SetKind(ItemKind value)
        {
            kind = value;
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }

        /// <summary>
        /// Description is optional and defaults to the empty string. Values are stored unchanged
        /// through the setters, without any validation.
        /// </summary>
        public LabeledItem(ItemKind kind, string name, string description = "")
        {
            SetName(name);
            SetKind(kind);
            SetDescription(description);
        }
    }

}
