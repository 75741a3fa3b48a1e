/*
 * Runs a print service that lives in the system tray: Main opens two server instances of one
 * inbound named pipe, and each client connection delivers a text page that is read whole,
 * normalized, classified by its text and parsed into one of the slip structs. A PrintDocument then
 * draws the result through pd_PrintPageString, which reads the shared fields pageType and
 * printedPage and the slip fields, so parsing must finish before Print is called. Receipt kinds go
 * to the receipt printer on narrow roll paper; hold slips and unrecognized pages go landscape to
 * the office printer. Both pipes share these fields, so each page is handled under a lock.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Pipes;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace LeapPrinter
{
    public class SlipManager
    {

        /// <summary>
        /// Page-kind tags that printReceipt stores in pageType and pd_PrintPageString switches on.
        /// </summary>
        private const string TRANSIT = "TRANSIT";
        private const string HOLD = "HOLD";
        private const string CKO = "CKO";
        private const string PAYMENT = "PAYMENT";
        private const string CKI = "CKI";
        private const string NONE = "NONE";
        
        /// <summary>
        /// One server instance per slot; pipeOpen and myPipeResult are parallel arrays of the same
        /// length, indexed the same way, so a completed wait can be mapped back to its pipe.
        /// </summary>
        private NamedPipeServerStream[] pipeServer;
        private AsyncCallback pipeAsyncCallBack;
        private bool[] pipeOpen;
        private IAsyncResult[] myPipeResult;
        /// <summary>
        /// Reader over the currently connected pipe, replaced for each connection in pipeCallBack
        /// and read to the end by printReceipt.
        /// </summary>
        private StreamReader streamToPrint;
        /// <summary>
        /// Text of the page being printed: printReceipt normalizes it and may replace it with a
        /// slip's rendered text, and pd_PrintPageString consumes it page by page by cutting off
        /// what it drew.
        /// </summary>
        private string printedPage;

        /// <summary>
        /// Parse targets reset and refilled for each page; as struct fields they are changed in
        /// place by the process methods.
        /// </summary>
        private HoldSlip holdSlip;
        private TransitSlip transitSlip;
        private CheckoutSlip ckoSlip;
        private PaymentSlip paymentSlip;
        private CheckinSlip ckiSlip;
        private string pageType;

        private string receiptPrinter;
        private string officePrinter;
        /// <summary>
        /// PaperSize takes hundredths of an inch, so this is 3 inches wide by 11 tall; the same
        /// width bounds the drawing boxes for receipt pages.
        /// </summary>
        private PaperSize paperSize = new PaperSize("Roll Paper", 300, 1100);
        

        /// <summary>
        /// Only allocates the arrays; the pipes are created and started in Main. ckoSlip is built
        /// with the parameterless struct constructor, so its item list starts null and CheckoutSlip
        /// creates it on first use.
        /// </summary>
        public SlipManager(string rprinter, string oprinter) 
        {
            pipeServer = new NamedPipeServerStream[2];
            pipeAsyncCallBack = new AsyncCallback(pipeCallBack);
            pipeOpen = new bool[pipeServer.Length];
            myPipeResult = new IAsyncResult[pipeServer.Length];
            printedPage = "";
            holdSlip = new HoldSlip();
            ckoSlip = new CheckoutSlip();
            receiptPrinter = rprinter;
            officePrinter = oprinter;
        }



        /// <summary>
        /// Takes the receipt printer and office printer names as exactly two arguments; with any
        /// other argument count it falls back to two built-in virtual printers.
        /// </summary>
        public static void Main(string[] args)
        {
            SlipManager SM;
            
            if (args.Length == 2)
            {
                SM = new SlipManager(args[0], args[1]);
            }
            else
            {
                SM = new SlipManager("Microsoft XPS Document Writer", "Microsoft Print to PDF");
            }
            
            Console.WriteLine(SM.receiptPrinter);

            //Icon and Menu items
            MenuItem menuItem = new MenuItem("-");
            // The Close Receipt Printer item ends the message loop through HandleExit.
            ContextMenu cmenu = new ContextMenu(new MenuItem[] { menuItem, new MenuItem("Close Receipt Printer", HandleExit) });
            NotifyIcon notifyIcon = new NotifyIcon();
            notifyIcon.Icon = new Icon("favicon.ico");
            notifyIcon.Text = "Receipt Printer";
            notifyIcon.ContextMenu = cmenu;
            notifyIcon.Visible = true;
            

            //Pipes
            Console.WriteLine("\n*** Named pipe server stream with impersonation example ***\n");
            Console.WriteLine("Opening Pipes");

            // Every instance uses the same pipe name, so a client connects to whichever instance
            // is waiting; each wait completes asynchronously into pipeCallBack.
            for (int i = 0; i < SM.pipeServer.Length; i++)
            {
                Console.WriteLine("Waiting for client connect...\n");
                // In-only, byte mode, up to 10 instances of this name, and asynchronous so
                // BeginWaitForConnection can be used.
                SM.pipeServer[i] = new NamedPipeServerStream("PolReceipt", PipeDirection.In, 10, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                // The stored IAsyncResult is what pipeCallBack compares against to find index i,
                // so it must be kept per slot.
                SM.myPipeResult[i] = SM.pipeServer[i].BeginWaitForConnection(SM.pipeAsyncCallBack, SM.pipeOpen[i]);
                SM.pipeOpen[i] = true;
            }

            Console.WriteLine("Beginning Run Loop");
            // Blocks here pumping messages until Application.Exit is called from the tray menu;
            // pipe callbacks run on other threads meanwhile.
            Application.Run();

            Console.WriteLine("Closing Pipes");
            notifyIcon.Visible = false;
            //close Pipes
            for (int i = 0; i < SM.pipeServer.Length; i++)
            {
                // The flag is cleared before Close so a callback that fires for this pipe
                // afterwards sees it closed and neither ends the wait nor re-arms it.
                SM.pipeOpen[i] = false;
                SM.pipeServer[i].Close();
            }
            Console.WriteLine("Done");

            Console.WriteLine("\nServer threads exhausted, exiting.");
        }
        
        /// <summary>
        /// Context-menu handler; Application.Exit makes Application.Run in Main return, which
        /// starts the pipe shutdown.
        /// </summary>
        public static void HandleExit(Object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Runs when a client connects to one of the pipe instances. It finds which instance by
        /// comparing result with each stored IAsyncResult, completes the wait, reads and prints the
        /// page under a lock, then disconnects and starts waiting again on the same instance, so
        /// each instance serves one client at a time in a loop.
        /// </summary>
        private void pipeCallBack(IAsyncResult result)
        {
            Console.WriteLine("PipeCallBack: " + result.ToString());
            // i is declared outside the loop so it still holds the matched index after the break.
            int i = 0;
            for (; i < pipeServer.Length; i++)
            {
                Console.WriteLine("PipeCallBack checking result: " + i);
                if (result == myPipeResult[i])
                {
                    Console.WriteLine("PipeCallBack result found");
                    break;
                }
            }

            Console.WriteLine("PipeCallBack is pipe open: " + pipeOpen[i].ToString());
            //only serve the connection while the pipe is flagged open
            if (pipeOpen[i])
            {
                Console.WriteLine("PipeCallBack end connection");
                // Completes the pending wait; this must happen before the pipe can be read.
                pipeServer[i].EndWaitForConnection(result);
                Console.WriteLine("PipeCallBack streamreader");
                //both pipes share the page being printed: one slip at a time
                lock (this)
                {
                    // printReceipt reads this to the end, which only returns once the client
                    // closes its end, so a page is one whole client session, decoded as ASCII.
                    streamToPrint = new StreamReader(pipeServer[i], System.Text.Encoding.ASCII);
                    printReceipt();
                }
                Console.WriteLine("PipeCallBack Disconnect");
                // Disconnect frees this instance for the next client; the new wait's result
                // replaces the old one so the next callback can still be matched.
                pipeServer[i].Disconnect();
                Console.WriteLine("PipeCallBack BeginWaitForConnection");
                myPipeResult[i] = pipeServer[i].BeginWaitForConnection(pipeAsyncCallBack, pipeOpen[i]);              
            }
            Console.WriteLine("End PipeCallBack");
        }

        /// <summary>
        /// Reads the whole page, normalizes whitespace, picks a page kind from its text, parses it
        /// into the matching slip and sends it to a printer. The checks run in order and the first
        /// match wins, so a page starting with To: and containing IN-TRANSIT is a transit slip even
        /// if it also contains Pickup By. Any exception from parsing or printing is caught and
        /// logged, so pipeCallBack still goes on to disconnect and re-arm the pipe.
        /// </summary>
        public void printReceipt()
        {
            try
            {
                printedPage = streamToPrint.ReadToEnd().Trim();
                Console.WriteLine("-----------------");
                Console.WriteLine(printedPage);
                Console.WriteLine("-----------------");

                // Collapses runs of two or more spaces into one, e.g. 'Due:   5' becomes 'Due: 5';
                // the next step then merges repeated identical line breaks into one.
                printedPage = Regex.Replace(printedPage, " {2,}", " ");
                Console.WriteLine(printedPage);
                Console.WriteLine("-----------------");
                //Removes subsequent empty lines
                printedPage = Regex.Replace(printedPage, @"(\r?\n)\1+", "$1");

                // Print raises PrintPage once per page and pd_PrintPageString reads pageType and
                // printedPage, so the branches below must set both before Print runs.
                PrintDocument pd = new PrintDocument();
                pd.PrintPage += new PrintPageEventHandler(pd_PrintPageString);

                // Transit pages keep printedPage as the flattened text left by processTransit;
                // drawing uses transitSlip's fields instead.
                if (printedPage.StartsWith("To:") && printedPage.Contains("IN-TRANSIT"))
                {
                    pageType = SlipManager.TRANSIT;
                    processTransit();
                    pd.PrinterSettings.PrinterName = receiptPrinter;
                    // The roll size is set both on the document's page settings and on the
                    // printer's defaults.
                    pd.DefaultPageSettings.PaperSize = paperSize;
                    pd.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                }
                else if (printedPage.StartsWith("Check Out"))
                {
                    pageType = SlipManager.CKO;
                    Console.WriteLine("---Process CKO Slip---");
                    processCheckout();                 
                    // printedPage becomes the rebuilt slip text, which the CKO drawing case prints
                    // and trims page by page.
                    printedPage = ckoSlip.toString();
                    pd.PrinterSettings.PrinterName = receiptPrinter;
                    pd.DefaultPageSettings.PaperSize = paperSize;
                    pd.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                    Console.WriteLine("---End CKO Slip Setup---");
                }
                else if (printedPage.StartsWith("Payment Receipt"))
                {
                    pageType = SlipManager.PAYMENT;
                    Console.WriteLine("---Process PAYMENT Slip---");
                    processPayment();
                    printedPage = paymentSlip.toString();
                    pd.PrinterSettings.PrinterName = receiptPrinter;
                    pd.DefaultPageSettings.PaperSize = paperSize;
                    pd.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                    Console.WriteLine("---End PAYMENT Slip Setup---");
                }
                else if (printedPage.StartsWith("CHECK-IN RECEIPT"))
                {
                    pageType = SlipManager.CKI;
                    Console.WriteLine("---Process CHECK-IN Slip---");
                    processCheckin();
                    printedPage = ckiSlip.toString();
                    pd.PrinterSettings.PrinterName = receiptPrinter;
                    pd.DefaultPageSettings.PaperSize = paperSize;
                    pd.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                    Console.WriteLine("---End CHECK-IN Slip Setup---");
                }
                else if (printedPage.Contains("Pickup By"))
                {
                    // Hold slips print landscape on the office printer with that printer's own
                    // paper size.
                    pageType = SlipManager.HOLD;
                    processHold();
                    pd.DefaultPageSettings.Landscape = true;
                    pd.PrinterSettings.PrinterName = officePrinter;
                }
                else
                {
                    // Unrecognized pages are printed as the normalized text, landscape, on the
                    // office printer.
                    pageType = SlipManager.NONE;
                    pd.DefaultPageSettings.Landscape = true;
                    pd.PrinterSettings.PrinterName = officePrinter;

                }

                // Print runs synchronously and calls the handler until HasMorePages is false, all
                // while pipeCallBack holds its lock.
                pd.Print();
                pd.Dispose();

            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception Occured While Printing: " + ex);
            }
        }

        /// <summary>
        /// PrintPage handler that draws lines straight from streamToPrint in 10-point Courier New,
        /// as many per page as fit the margin height; if the loop stops on capacity with a line
        /// still read, another page is requested, and a null read ends the job.
        /// </summary>
        private void pd_PrintPageStream(object sender, PrintPageEventArgs ev)
        {
            //Figure out the left and top margins:
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string line = null;
            // Lines per page is the margin height over the font's line height, e.g. a 900-unit
            // margin and a 15-unit line give 60 lines.
            Font printFont = new Font("Courier New", 10);


            //Calculate the number of lines per page.
            linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

            //Print each line of the stream
            while (count < linesPerPage && ((line = streamToPrint.ReadLine()) != null))
            {
                Console.WriteLine(line);
                // Each row steps down one line height from the top margin.
                yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, printFont, Brushes.Black, leftMargin, yPos, new StringFormat());
                count++;
            }

            //If there are more pages, return HasMorePages = true; otherwise return false
            if (line != null)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;
        }

        /// <summary>
        /// Splits printedPage into the checkout slip. Lines that are empty or a single space are
        /// skipped; the first five remaining lines fill header, where, date, num and name in that
        /// order. After that, a line starting with Item: begins an item that takes the next four
        /// raw lines, blank or not, as title, call number, material and due. Any other line starts
        /// the footer, which takes all remaining text, so the loop ends right after it.
        /// </summary>
        private void processCheckout()
        {
            Console.WriteLine("---StringReader---");
            StringReader sr = new StringReader(printedPage);
            Console.WriteLine("---Reset---");
            // Clears the previous page; without it the null checks below would find old values and
            // leave the header fields unfilled.
            ckoSlip.reset();
            string line;
            int count = 1;
            Console.WriteLine("---Loop---");
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Length > 0 && line != " ")
                {
                    Console.WriteLine("line {0}: '{1}'", count++, line);
                    if (ckoSlip.header == null)
                    {
                        ckoSlip.header = line;
                    }
                    else if (ckoSlip.where == null)
                    {
                        ckoSlip.where = line;
                    }
                    else if (ckoSlip.date == null)
                    {
                        ckoSlip.date = line;
                    }
                    else if (ckoSlip.num == null)
                    {
                        ckoSlip.num = line;
                    }
                    else if (ckoSlip.name == null)
                    {
                        ckoSlip.name = line;
                    }
                    else if (line.StartsWith("Item:"))
                    {
                        // A default CKOItem has line length 0, so toGenericString prints its
                        // fields as five bare lines.
                        CKOItem item = new CKOItem();
                        Console.WriteLine("---Begin Item Creation---");
                        item.num = line;
                        // Reads past the end of the text return null, which later prints as empty.
                        item.title = sr.ReadLine();
                        Console.WriteLine("line {0}: '{1}'", count++, item.title);
                        item.callno = sr.ReadLine();
                        Console.WriteLine("line {0}: '{1}'", count++, item.callno);
                        item.material = sr.ReadLine();
                        Console.WriteLine("line {0}: '{1}'", count++, item.material);
                        item.due = sr.ReadLine();
                        Console.WriteLine("line {0}: '{1}'", count++, item.due);
                        ckoSlip.addItem(item);
                        Console.WriteLine("---End Item Creation---");
                    }
                    else
                    {
                        Console.WriteLine("---Footer---");
                        
                        // ReadToEnd empties the reader, so the next ReadLine returns null and the
                        // loop ends.
                        ckoSlip.footer = line + Environment.NewLine + sr.ReadToEnd();
                        Console.WriteLine("line {0}: '{1}'", count++, ckoSlip.footer);
                    }
                    
                }
                
            }
            Console.WriteLine("########\n{0}\n##########", ckoSlip.toString());
        }

        /// <summary>
        /// Fills the hold slip from non-blank lines: the first four become home, pickup, barcode
        /// and title, and each later line is appended to name with two line breaks before it. Since
        /// reset leaves name null and null concatenates as empty, a single fifth line 'Doe, Jane'
        /// gives two line breaks followed by 'Doe, Jane'.
        /// </summary>
        private void processHold()
        {
            StringReader sr = new StringReader(printedPage);
            holdSlip.reset();
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Length > 0 && line != " ")
                {
                    if (holdSlip.home == null)
                    {
                        holdSlip.home = line;
                    }
                    else if (holdSlip.pickup == null)
                    {
                        holdSlip.pickup = line;
                    }
                    else if (holdSlip.barcode == null)
                    {
                        holdSlip.barcode = line;
                    }
                    else if (holdSlip.title == null)
                    {
                        holdSlip.title = line;
                    }
                    else
                    {
                        holdSlip.name += Environment.NewLine + Environment.NewLine + line;
                    }

                }
            }
            Console.WriteLine("----\n{0}\n----", holdSlip.toString());
        }

        /// <summary>
        /// Flattens the transit page to one line and cuts it at seven labels. Line breaks and tabs
        /// become spaces and runs of spaces collapse; a colon between two digit pairs becomes ~ so
        /// times survive the later colon spacing, and body turns ~ back into a colon at the end.
        /// Each segment runs from its label to the next label's start, the last one to the end of
        /// the text, so all seven labels must be present and in this order; otherwise Substring
        /// throws and printReceipt's catch logs it.
        /// </summary>
        private void processTransit()
        {
            string outLines = "";
            //Format
            printedPage = Regex.Replace(printedPage, @"\r\n?|\n", " ");
            printedPage = Regex.Replace(printedPage, @"\t", " ");
            printedPage = Regex.Replace(printedPage, " {2,}", " ");
            // E.g. '10:30' becomes '10~30'.
            printedPage = Regex.Replace(printedPage, @"([0-9][0-9])(:)([0-9][0-9])", "$1~$3");
            Console.WriteLine(printedPage);

            //Main Info
            int[] indexes = new int[7];
            indexes[0] = printedPage.IndexOf("From:");
            indexes[1] = printedPage.IndexOf("Date:");
            indexes[2] = printedPage.IndexOf("Title:");
            indexes[3] = printedPage.IndexOf("Material Type:");
            indexes[4] = printedPage.IndexOf("Call Number:");
            indexes[5] = printedPage.IndexOf("Item barcode:");
            indexes[6] = printedPage.IndexOf("Assigned Branch:");
            int count = 1;
            int lineSize = 36;

            

            //process line data
            //indexes[i] is start point, indexes[i+1] is end point, unless there is no i+1

            string line = "";
            count = 0;
            for (; count < indexes.Length; count++)
            {
                if (count + 1 == indexes.Length)
                {
                    line = printedPage.Substring(indexes[count]);
                }
                else
                {
                    // E.g. Title: at 40 and Material Type: at 72 give Substring(40, 32): the title
                    // label and its text up to the next label.
                    line = printedPage.Substring(indexes[count], (indexes[count + 1] - indexes[count]));
                }
                // Puts a space after each label colon; masked times are left alone.
                line = line.Replace(":", ": ");
                if (line.Length > lineSize)
                {
                }
                outLines += line + Environment.NewLine;
            }
            
            // The page starts with To:, as printReceipt checked, so line1 is those three
            // characters. With 'To: Main Branch IN-TRANSIT From: ...', IN- is at 16, so line2 is
            // Substring(4, 11) = 'Main Branch' and line3 runs from IN- to From:, here 'IN-TRANSIT
            // '.
            transitSlip.line1 = printedPage.Substring(0, 3);
            int end = printedPage.IndexOf("IN-");
            transitSlip.line2 = printedPage.Substring(4, end - 5);
            transitSlip.line3 = printedPage.Substring(end, indexes[0] - end);
            transitSlip.body = outLines;

            transitSlip.body = Regex.Replace(transitSlip.body, @"([0-9][0-9])(~)([0-9][0-9])", "$1:$3");

        }

        /// <summary>
        /// Lines before the first Title: line go to header; from that line on, addItems keeps every
        /// line in items, whatever it starts with, until a line starting with Total charges:, which
        /// together with the rest of the text becomes the footer. A Total charges: line before any
        /// Title: line stays in header. Each header and items line keeps a trailing line break, and
        /// += on the null left by reset starts from empty.
        /// </summary>
        private void processPayment()
        {
            Console.WriteLine("---StringReader---");
            StringReader sr = new StringReader(printedPage);
            Console.WriteLine("---Reset---");
            paymentSlip.reset();
            string line;
            int count = 1;
            
            Console.WriteLine("---Loop---");
            bool addItems = false;
            while ((line = sr.ReadLine()) != null)
            {
                if (!line.StartsWith("Title:") && ! addItems)
                {
                    paymentSlip.header += line + Environment.NewLine;
                    Console.WriteLine("line {0}: '{1}'", count++, line);
                }
                else if (!line.StartsWith("Total charges:"))
                {
                    addItems = true;
                    paymentSlip.items += line + Environment.NewLine;
                    Console.WriteLine("line {0}: '{1}'", count++, line);
                }
                else
                {
                    Console.WriteLine("---Footer---");

                    paymentSlip.footer = line + Environment.NewLine + sr.ReadToEnd();
                    Console.WriteLine("line {0}: '{1}'", count++, paymentSlip.footer);
                }

            }
            Console.WriteLine("########\n{0}\n##########", paymentSlip.toString());
        }

        /// <summary>
        /// Lines before the first one starting with Barcode: go to header, each with a line break;
        /// that line and all text after it become items in one piece, which CheckinSlip.toString
        /// later separates per barcode.
        /// </summary>
        private void processCheckin()
        {
            Console.WriteLine("---StringReader---");
            StringReader sr = new StringReader(printedPage);
            Console.WriteLine("---Reset---");
            ckiSlip.reset();
            string line;
            
            int count = 1;
            Console.WriteLine("---Loop---");
            while ((line = sr.ReadLine()) != null)
            {
                if ( ! line.StartsWith("Barcode:"))
                {
                    ckiSlip.header += line + Environment.NewLine;
                    Console.WriteLine("line {0}: '{1}'", count++, line);
                }
                else
                {
                    Console.WriteLine("---Items---");
                    ckiSlip.items = line + Environment.NewLine + sr.ReadToEnd();
                    Console.WriteLine("line {0}: '{1}'", count++, ckiSlip.items);
                }

            }
            Console.WriteLine("########\n{0}\n##########", ckiSlip.toString());

        }

        /// <summary>
        /// PrintPage handler that draws from the state printReceipt left. Transit and hold slips
        /// are drawn at fixed positions on a single page. Checkout, payment, check-in and unmatched
        /// pages draw the remaining printedPage into a box, measure how many characters fit, cut
        /// those off and ask for another page while text remains, so printedPage is consumed as
        /// pages print.
        /// </summary>
        private void pd_PrintPageString(object sender, PrintPageEventArgs e)
        {
            int charactersOnPage = 0;
            int linesPerPage = 0;
            Font printFont = new Font("Arial", 10);
            Font bigFont = new Font("Arial", 14, FontStyle.Bold);
            Font giganticFont = new Font("Arial", 20, FontStyle.Bold);
            Brush myBrush = Brushes.Black;

            StringFormat sF = new StringFormat();
            // With center alignment, text drawn at a point is centered on its x coordinate, and
            // text drawn in a box is centered across the box width.
            sF.Alignment = StringAlignment.Center;

            e.Graphics.MeasureString(printedPage, printFont, e.MarginBounds.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);
            RectangleF bodyBox;
            Rectangle ckoRect;
            switch (pageType)
            {
                case SlipManager.TRANSIT:
                    e.Graphics.DrawString(transitSlip.line1 + Environment.NewLine, printFont, myBrush, new RectangleF(10, 10, paperSize.Width - 20, 20), sF);
                    // One 25-unit row per 25 characters of line2, e.g. 30 characters give
                    // ceil(1.2) = 2 rows, 50 units high.
                    float h1 = Convert.ToSingle(Math.Ceiling(transitSlip.line2.Length / 25d)) * 25;
                    bodyBox = new RectangleF(10, 30, paperSize.Width - 20, h1);
                    e.Graphics.DrawString(transitSlip.line2 + Environment.NewLine, bigFont, myBrush, bodyBox, sF);
                    e.Graphics.DrawString(transitSlip.line3 + Environment.NewLine, printFont, myBrush, new RectangleF(10, 35 + h1, paperSize.Width - 20, 20), sF);
                    // One 20-unit row per 35 characters of body, e.g. 100 characters give
                    // ceil(2.86) = 3 rows, 60 units.
                    var h2 = Convert.ToSingle(Math.Ceiling(transitSlip.body.Length / 35d)) * 20;
                    // The body starts below line3, which was drawn at 35 plus h1.
                    RectangleF bodyRect = new RectangleF(10, 70 + h1, paperSize.Width - 20, h2);
                    e.Graphics.DrawString(transitSlip.body, printFont, myBrush, bodyRect);
                    e.HasMorePages = false;
                    break;
                case SlipManager.HOLD:
                    // In landscape the x of 550 is the center line for every hold field, stacked
                    // down the page.
                    e.Graphics.DrawString(holdSlip.home, printFont, myBrush, 550, 50, sF);
                    e.Graphics.DrawString(holdSlip.pickup, bigFont, myBrush, 550, 80, sF);
                    e.Graphics.DrawString(holdSlip.barcode, printFont, myBrush, 550, 110, sF);
                    e.Graphics.DrawString(holdSlip.title, printFont, myBrush, 550, 130, sF);
                    e.Graphics.DrawString(holdSlip.name, giganticFont, myBrush, 550, 150, sF);
                    e.HasMorePages = false;
                    break;
                case SlipManager.CKO:
                    Console.WriteLine("---Creating CKO Slip---");
                    // The box spans the roll width less 10 units on each side.
                    ckoRect = new Rectangle(10, 10, paperSize.Width - 20, paperSize.Height - 10);
                    e.Graphics.DrawString(printedPage, printFont, myBrush, ckoRect);
                    e.Graphics.MeasureString(printedPage, printFont, ckoRect.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);
                    Console.WriteLine("Chars on page: " + charactersOnPage);
                    // E.g. a 900-character text of which 600 fit leaves the last 300, trimmed, for
                    // the next PrintPage call; an empty remainder ends the job.
                    printedPage = printedPage.Substring(charactersOnPage).Trim();
                    e.HasMorePages = printedPage.Length > 0;
                    break;
                case SlipManager.PAYMENT:
                    Console.WriteLine("---Creating PAYMENT Slip---");
                    ckoRect = new Rectangle(10, 10, paperSize.Width - 20, paperSize.Height - 10);
                    e.Graphics.DrawString(printedPage, printFont, myBrush, ckoRect);
                    e.Graphics.MeasureString(printedPage, printFont, ckoRect.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);
                    Console.WriteLine("Chars on page: " + charactersOnPage);
                    printedPage = printedPage.Substring(charactersOnPage).Trim();
                    e.HasMorePages = printedPage.Length > 0;
                    break;
                case SlipManager.CKI:
                    Console.WriteLine("---Creating CHECK-IN Slip---");
                    ckoRect = new Rectangle(10, 10, paperSize.Width - 20, paperSize.Height - 10);
                    e.Graphics.DrawString(printedPage, printFont, myBrush, ckoRect);
                    e.Graphics.MeasureString(printedPage, printFont, ckoRect.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);
                    Console.WriteLine("Chars on page: " + charactersOnPage);
                    printedPage = printedPage.Substring(charactersOnPage).Trim();
                    e.HasMorePages = printedPage.Length > 0;
                    break;
                case SlipManager.NONE:
                    Console.WriteLine("---Creating NO MATCH Slip---");
                    // A fixed large box is used instead of the roll size, since these pages go to
                    // the office printer.
                    ckoRect = new Rectangle(10, 10, 1070, 8470);
                    e.Graphics.DrawString(printedPage, printFont, myBrush, ckoRect);
                    e.Graphics.MeasureString(printedPage, printFont, ckoRect.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);
                    Console.WriteLine("Chars on page: " + charactersOnPage);
                    printedPage = printedPage.Substring(charactersOnPage).Trim();
                    e.HasMorePages = printedPage.Length > 0;
                    break;
                // Any other pageType value draws the text once at a fixed point without paging.
                default:
                    e.Graphics.DrawString(printedPage, printFont, myBrush, 10, 110);
                    e.HasMorePages = false;
                    break;
            }
        }

    }
}
