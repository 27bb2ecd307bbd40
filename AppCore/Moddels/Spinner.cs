/*
 * Models a selectable list for a picker-style control: ListItem pairs a value with display text,
 * and Spinner holds the items plus a Selected item that sends change notices. The Init methods
 * replace the whole item list from a numeric range, an int list or a dictionary. The Select
 * methods then pick an entry by position or by value. Value and SelectedText are worked out from
 * Selected each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using static AppCore.ModelBase.ViewModelBase;

namespace AppCore.Moddels
{
    public class ListItem
    {
        public ListItem()
        {
            Value = 0;
            Text = string.Empty;
            Aditional = string.Empty;
            IsVissible = true;
        }

        public ListItem(object value, string text, bool isVissible = true)
        {
            Value = value;
            Text = text;
            Aditional = string.Empty;
            IsVissible = isVissible;
        }

        public ListItem(object value, string text, string aditional, bool isVissible = true)
        {
            Value = value;
            Text = text;
            Aditional = aditional;
            IsVissible = isVissible;
        }

        public object Value
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }

        public string Aditional
        {
            get;
            set;
        }
        public bool IsVissible
        {
            get;
            set;
        }
    }

    public class Spinner : ModelBase.ViewModelBase
    {
        public Spinner()
        {
            // Replacing ItemsList later raises no PropertyChanged, because it is a plain
            // auto-property and does not go through Set.
            ItemsList = new ObservableCollection<ListItem>();
            Selected = null;
        }

        // Beinhaltet vorgegebene tyische Werte
        public  ObservableCollection<ListItem> ItemsList
        {
            get;
            set;
        }

        public ListItem Selected
        {
            get { return Get<ListItem>(); }
            set { Set(value); }
        }

        public string SelectedText
        {
            get
            {
                return Selected == null ? string.Empty : Selected.Text;
            }
        }

        public int Value
        {
            get
            {
                // Convert.ToInt32 accepts any convertible boxed value, so an item built with 5 or
                // with "5" reads as 5, and no selection reads as 0.
                int wert = Selected == null ? 0 : Convert.ToInt32(Selected.Value);
                Logging.Instance.LogDebug(String.Format("spinner get value: {0}", wert));
                return wert;
            }
        }

        public void SelectFirst()
        {
            // First throws InvalidOperationException when ItemsList is empty.
            Selected = ItemsList.First();
        }

        public void SelectValue(int value)
        {
            try
            {
                Logging.Instance.LogDebug(String.Format("set spinner to {0}", value));
                // Find yields null when no item matches. The unboxing cast throws for a Value that
                // is not an int, and the catch then clears the selection.
                Selected = ItemsList.ToList().Find(x=> (int)x.Value == value);
            }
            catch(Exception)
            {
                Logging.Instance.LogDebug(String.Format("set spinner to {0} failed", value));
                Selected = null;
            }
        }

        public bool IsVissible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public void InitRange(int start, int max, int step, string template = "")
        {
            ItemsList = new ObservableCollection<ListItem>();
            int i = start;

            while(true)
            {
                // The first item is added before the bound check, so start is always included,
                // even when start exceeds max.
                if (string.IsNullOrEmpty(template))
                {
                    ItemsList.Add(new ListItem(i, i.ToString(), true));
                }
                else
                {
                    ItemsList.Add(new ListItem(i, string.Format(template, i), true));
                }

                // Example: start 0, max 10, step 5 gives 0, 5, 10, and step 3 ends at 9. The loop
                // ends only once i passes max, so step must be positive.
                i = i + step;
                if (i > max)
                    break;

            }

        }

        public void InitRangeByList(List<int> list, string template = "")
        {
            ItemsList = new ObservableCollection<ListItem>();

            foreach(int item in list)
            {
                if (string.IsNullOrEmpty(template))
                {
                    ItemsList.Add(new ListItem(item, item.ToString(), true));
                }
                else
                {
                    ItemsList.Add(new ListItem(item, string.Format(template, item), true));
                }

            }
        }

        public void InitRangeByDictionary(Dictionary<int, string> dict)
        {
            ItemsList = new ObservableCollection<ListItem>();

            // Items follow the order in which the dictionary enumerates its entries.
            foreach (var item in dict)
            {
                ItemsList.Add(new ListItem(item.Key, item.Value, true));
            }
        }



    }
}
