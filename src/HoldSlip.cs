/*
 * Holds the five lines of a hold slip, renders them one per line, and can test whether the name
 * ends in a middle initial.
 */
using System;
using System.Text.RegularExpressions;

namespace LeapPrinter
{
    public struct HoldSlip
    {
        public string home;
        public string pickup;
        public string barcode;
        public string title;
        public string name;

        public HoldSlip(string h, string p, string b, string t, string n)
        {
            home = h;
            pickup = p;
            barcode = b;
            title = t;
            name = n;
        }

        /// <summary>
        /// True when a word after a comma is followed by one character and an optional period at
        /// the end, e.g. 'Doe, Jane Q.' but not 'Doe, Jane'; name must not be null, since
        /// Regex.IsMatch throws on null.
        /// </summary>
        public bool hasMiddleInit()
        {
            return Regex.IsMatch(name, @",\s*\S+\s+\S\.?\s*$");
        }

        public void reset()
        {
            home = null;
            pickup = null;
            barcode = null;
            title = null;
            name = null;
        }

        public String toString()
        {
            return home + Environment.NewLine + pickup + Environment.NewLine + barcode + Environment.NewLine + title + Environment.NewLine + name;
        }

    }
}
