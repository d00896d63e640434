// Stand-in for Infragistics.Win.ValueList (Infragistics WinForms): the value lists the database
// check-up (DatabaseCompleteUpdate, DuplicateLocation) fills with data values and display texts.
using System.Collections.Generic;

namespace Infragistics.Win
{
    public class ValueList
    {
        public ValueListItems ValueListItems { get; } = new ValueListItems();

        public int ItemCount => ValueListItems.Count;
    }

    public class ValueListItems : List<ValueListItem>
    {
        public ValueListItem Add(object dataValue, string displayText)
        {
            var item = new ValueListItem { DataValue = dataValue, DisplayText = displayText };
            Add(item);
            return item;
        }
    }

    public class ValueListItem
    {
        public object DataValue { get; set; }

        public string DisplayText { get; set; }
    }
}
