/*
 * Checks end to end that slips sent through the pipe print as the expected text on the Receipt or
 * Office queue, and that the tray menu closes the program. Most tests send a slip and read the
 * printed PDF back as text. They use inOrder to require key lines in sequence rather than an exact
 * layout. CloseTest starts its own program, so closing it leaves the shared fixture running, and
 * the shared collection keeps the two classes from running at the same time.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace LeapPrinter.Tests
{
    // One program serves every slip: the pipe waits again after each connection.
    [Collection("LeapPrinter")]
    public class JobTests : IClassFixture<Printer>
    {
        private Printer printer;

        public JobTests(Printer p)
        {
            printer = p;
        }

        /// <summary>
        /// Joins the escaped fragments with ".*" under (?s), so "." also crosses newlines:
        /// inOrder(page, "a", "b") tests "(?s)a.*b", which passes when b appears anywhere after a.
        /// </summary>
        private static void inOrder(string page, params string[] lines)
        {
            Assert.Matches("(?s)" + string.Join(".*", Array.ConvertAll(lines, Regex.Escape)), page);
        }

        [Fact]
        public void transitSlipPrintsOnReceipt()
        {
            // A slip that cannot be laid out is not printed, and the next one still is.
            printer.send("To:\nEastside Branch\nIN-TRANSIT\nFrom: Central Library\nTitle: The Hobbit\n");
            // The three spaces in "Eastside   Branch" are expected to print as one.
            string page = printer.print("To:\nEastside   Branch\nIN-TRANSIT\nFrom: Central Library\nDate: 12/10/2026 10:15\nTitle: The Hobbit\n"
                + "Material Type: Book\nCall Number: FIC TOL\nItem barcode: 31234000111\nAssigned Branch: Eastside Branch\n", "Receipt");
            inOrder(page, "To:", "Eastside Branch", "From: Central Library", "Date: 12/10/2026 10:15", "Title: The Hobbit");
        }

        [Fact]
        public void checkoutSlipPrintsOnReceipt()
        {
            string page = printer.print("Check Out Receipt\nCentral Library\n\nDec 10 2026\nPatron: 21234\nSmith, Jane\n"
                + "Item: 3111\nThe Hobbit\nFIC TOL\nBook\nDue: 12/24/2026\nItem: 3222\nDune\nFIC HER\nBook\nDue: 12/31/2026\nThank you\nCome again\n", "Receipt");
            inOrder(page, "Smith, Jane", "3111\n", "The Hobbit\n", "FIC TOL\n", "Book\n", "Due: 12/24/2026\n",
                "3222\n", "Dune\n", "FIC HER\n", "Book\n", "Due: 12/31/2026\n", "Thank you\n", "Come again");
        }

        [Fact]
        public void paymentReceiptPrintsOnReceipt()
        {
            string page = printer.print("Payment Receipt\nCentral Library\nTitle: The Hobbit\nOverdue fine: $1.50\nTitle: Dune\n"
                + "Lost item: $20.00\nTotal charges: $21.50\nThank you\n", "Receipt");
            inOrder(page, "Payment Receipt\n", "Central Library\n", "Title: The Hobbit\n", "Title: Dune\n", "Total charges: $21.50\n", "Thank you");
        }

        [Fact]
        public void checkinReceiptPutsEachBarcodeOnItsOwnLine()
        {
            // Both barcodes arrive on one line, and the expected text needs a line break before
            // each "Barcode:".
            string page = printer.print("CHECK-IN RECEIPT\nCentral Library\nBarcode: 3111 The Hobbit Barcode: 3222 Dune\n", "Receipt");
            inOrder(page, "CHECK-IN RECEIPT\n", "\nBarcode: 3111 The Hobbit\n", "\nBarcode: 3222 Dune");
        }

        [Fact]
        public void holdSlipPrintsLandscapeOnOffice()
        {
            // A checkout slip arriving while the hold slip prints is printed too.
            printer.send("Check Out Receipt\nCentral Library\nDec 10 2026\nPatron: 21234\nSmith, Jane\nThank you\n");
            string page = printer.print("Central Library\nPickup By: 12/20/2026\n3111\nThe Hobbit\nSMITH, JANE\n", "Office");
            inOrder(page, "Central Library", "Pickup By: 12/20/2026", "3111", "The Hobbit", "SMITH, JANE");
            // pdfinfo gives the page size in points, so a width of 792 above a height of 612 is
            // the landscape check.
            Assert.Contains("792 x 612", Printer.run("pdfinfo", "/tmp/leapprinter/Office.pdf"));
            // read polls for the Receipt page without clearing PDFs first.
            Assert.Contains("Smith, Jane", printer.read("Receipt"));
            // Only the fifth argument is set: "SMITH, JANE" must give false and "SMITH, JANE Q"
            // true.
            Assert.False(new HoldSlip(null, null, null, null, "SMITH, JANE").hasMiddleInit());
            Assert.True(new HoldSlip(null, null, null, null, "SMITH, JANE Q").hasMiddleInit());
        }

        [Fact]
        public void otherTextPrintsAsSentOnOffice()
        {
            string page = printer.print("Hello    world\n\n\nSecond   line\n", "Office");
            // Runs of spaces collapse to one and the blank lines vanish, and Trim drops the
            // whitespace around the extracted page.
            Assert.Equal("Hello world\nSecond line", page.Trim());
        }
    }

    [Collection("LeapPrinter")]
    public class CloseTest
    {
        [Fact]
        public void closeFromTrayMenuEndsTheProgram()
        {
            // Dispose finds this program already exited and only waits.
            using (Printer printer = new Printer())
            {
                // The tray icon sits at the right end of the trayer panel that stubs/printers starts; click until the program exits.
                Printer.waitFor(() => Printer.run("bash", "-c \"export DISPLAY=:99 && xdotool mousemove 1010 12 click 3 && sleep 1"
                    + " && eval $(xdotool search --onlyvisible --name 'Menu PopUp' getwindowgeometry --shell)"
                    + " && xdotool mousemove $((X + WIDTH / 2)) $((Y + HEIGHT - 8)) click 1\"") != null
                    && printer.program.WaitForExit(3000));
                // The retry above counts as done only when the shell command succeeds and the
                // program then exits within 3 seconds, and this untimed wait lets the redirected
                // output finish before it is checked.
                printer.program.WaitForExit();
                // Shutdown must log "Closing Pipes" and, later, "Done".
                Assert.Matches("Closing Pipes(?s).*Done", printer.text());
            }
        }
    }
}
