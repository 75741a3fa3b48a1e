/*
 * Holds a payment receipt as header, items and footer text and joins them as they are, relying on
 * each part's own line breaks.
 */
using System;

namespace LeapPrinter
{
    public struct PaymentSlip
    {
        public string header;
        public string items;
        public string footer;

        public PaymentSlip(string h, string i, string f)
        {
            header = h;
            items = i;
            footer = f;
        }

        public void reset()
        {
            header = null;
            items = null;
            footer = null;
        }

        public String toString()
        {
            return header + items  + footer;
        }

    }
}
