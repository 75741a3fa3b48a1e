/*
 * Holds the destination heading lines and body text of a transit slip, filled by processTransit
 * and drawn by pd_PrintPageString.
 */
namespace LeapPrinter
{
    public struct TransitSlip
    {
        public string line1;
        public string line2;
        public string line3;
        public string body;

        public TransitSlip(string l1, string l2, string l3, string b)
        {
            line1 = l1;
            line2 = l2;
            line3 = l3;
            body = b;
        }

    }
}
