/*
 * Holds one checked-out item's five text fields and renders them either with labels or as bare
 * lines. The bare form is what CheckoutSlip uses when it builds its slip text, and which layout it
 * produces depends on the private line length set by the constructors or setLineLength.
 */
using System;

namespace LeapPrinter
{
    public struct CKOItem
    {
        public string num;
        public string title;
        public string callno;
        public string material;
        public string due;
        /// <summary>
        /// Values below 1 are kept as 0, which selects the five-line layout in toGenericString; a
        /// default-constructed item also has 0.
        /// </summary>
        private int linelength;

        public CKOItem(string n, string t, string c, string m, string d)
        {
            num = n;
            title = t;
            callno = c;
            material = m;
            due = d;
            linelength = 0;
        }

        public CKOItem(string n, string t, string c, string m, string d, int l)
        {
            num = n;
            title = t;
            callno = c;
            material = m;
            due = d;
            linelength = l;
        }

        /// <summary>
        /// Clamps low input: setLineLength(-5) stores 0, setLineLength(36) stores 36.
        /// </summary>
        public void setLineLength(int length)
        {
            if (length < 1)
            {
                linelength = 0;
            }
            else
            {
                linelength = length;
            }
        }

        /// <summary>
        /// Each field goes on its own labeled line; the due line gets no trailing line break.
        /// </summary>
        public string toFormattedString()
        {
            string output = "Item: " + num + Environment.NewLine;
            output = output + "Title: " + title + Environment.NewLine;
            output = output + "Call no: " + callno + Environment.NewLine;
            output = output + "Material: " + material + Environment.NewLine;
            output = output + "Due: " + due;

            return output;
        }

        public string toGenericString()
        {
            string output = "";
            // With a line length below 1 the five fields are joined by line breaks with no labels,
            // in the order num, title, call number, material, due.
            if (linelength < 1)
            {
                output = num + Environment.NewLine;
                output = output + title + Environment.NewLine;
                output = output + callno + Environment.NewLine;
                output = output + material + Environment.NewLine;
                output = output + due;
            }
            else
            {

            }
            return output;
        }

    }
}
