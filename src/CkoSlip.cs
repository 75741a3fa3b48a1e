/*
 * Collects a checkout receipt as header fields, a list of items and a footer, rendered as one text
 * block with blank lines between sections. Its item list is null when the struct was made with the
 * parameterless constructor, so each method that touches the list creates it first.
 */
using System;
using System.Collections.Generic;

namespace LeapPrinter
{
    public struct CheckoutSlip
    {

        public string header;
        public string where;
        public string date;
        public string num;
        public string name;
        /// <summary>
        /// Copies of this struct share the same list object, so items added through the list
        /// returned by getItems appear in every copy.
        /// </summary>
        private List<CKOItem> items;
        public string footer;

        public CheckoutSlip(string h, string w, string d, string nm, string n, string f)
        {
            header = h;
            where = w;
            date = d;
            num = nm;
            name = n;
            footer = f;
            items = new List<CKOItem>();
        }

        public void reset()
        {
            header = null;
            where = null;
            date = null;
            num = null;
            name = null;
            footer = null;
            // A reset slip keeps its list object and only empties it.
            if (items != null)
            {
                items.Clear();
            }
        }

        public void addItem(CKOItem item)
        {
            if (items == null)
            {
                items = new List<CKOItem>();
            }
            items.Add(item);
        }

        public List<CKOItem> getItems()
        {
            if (items == null)
            {
                items = new List<CKOItem>();
            }
            return items;
        }

        /// <summary>
        /// Layout: header, blank line, where, blank line, date, then num and name on the following
        /// lines, then each item after a blank line, then the footer after another blank line.
        /// </summary>
        public String toString()
        {
            if (items == null)
            {
                items = new List<CKOItem>();
            }
            string output = header;
            output = output + Environment.NewLine + Environment.NewLine + where;
            output = output + Environment.NewLine + Environment.NewLine + date;
            output = output + Environment.NewLine + num;
            output = output + Environment.NewLine + name;
            foreach (CKOItem item in items)
            {
                output = output + Environment.NewLine + Environment.NewLine + item.toGenericString();
            }
            output = output + Environment.NewLine + Environment.NewLine + footer;
            return output;
        }

    }
}
