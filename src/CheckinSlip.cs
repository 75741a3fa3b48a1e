/*
 * Holds a check-in receipt as a header block and one items block, and renders them with each
 * barcode entry set apart.
 */
using System;
using System.Text.RegularExpressions;

namespace LeapPrinter
{
    public struct CheckinSlip
    {

        public string header;
        public string items;
        
        public CheckinSlip(string h, string i)
        {
            header = h;
            items = i;
        }

        public void reset()
        {
            header = null;
            items = null;
        }

        public String toString()
        {
            // Puts a line break before every Barcode: and writes the result back into items before
            // joining.
            items = Regex.Replace(items, "Barcode:", Environment.NewLine + "Barcode:");
            return header + items;
        }

    }
}
