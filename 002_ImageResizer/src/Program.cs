/*
 * Reads an image file, scales both its dimensions by a factor given on the command line, and
 * writes the result as a BMP. Main checks the argument count, parses the factor, computes the new
 * size, draws a resized copy, and saves it, reporting any failure along the way to the console.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

namespace ImageResizer
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Write("\nIR/IMAGE RESIZER 1.0\n(C) ALL RIGHTS RESERVED, RENMEZA COMPUTING.\n\nSYNTAX: ir.exe <FileInput> <FileOutput> <ResizeFactor>\n\n    eg: ir.exe test.bmp resized.bmp 0.25\n\nWHERE:\n\n    FileInput......input bitmap filename.\n    FileOutput.....output bitmap filename.\n    ResizeFactor...the resize factor. eg: 0.25\n");
                return;
            }

            string filein = args[0];
            string fileout = args[1];
            string factor = args[2];

            Console.Write("\nResizing [" + filein + "] to [" + fileout + "] at factor [" + factor + "]...");

            try
            {
                // Invariant culture makes "0.25" parse with a dot whatever the machine's regional
                // settings are.
                Single sngResizeFactor = Single.Parse(factor, CultureInfo.InvariantCulture);

                System.Drawing.Image image = System.Drawing.Image.FromFile(filein);

                int height_original = image.Height;
                int width_original = image.Width;
                // Ceiling rounds up, so a 101-pixel height at 0.25 gives 25.25 and becomes 26.
                int height_new = (int)Math.Ceiling(height_original * (double)sngResizeFactor);
                int width_new = (int)Math.Ceiling(width_original * (double)sngResizeFactor);

                Bitmap bitmap = new Bitmap(image, new System.Drawing.Size(width_new, height_new));
                // Image.FromFile keeps the input file locked until disposal, so disposing here
                // lets the output path equal the input path.
                image.Dispose();

                bitmap.Save(fileout, ImageFormat.Bmp);
                bitmap.Dispose();

                Console.Write("OK\n");
            }
            catch (Exception ex)
            {
                // Passing the exception object prints its full text, including the stack trace.
                Console.Write("ERROR: {0}\n", ex);
            }
        }
    }
}
