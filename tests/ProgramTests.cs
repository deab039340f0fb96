/*
 * Runs the ImageResizer program's non-public Main in-process and checks both what it prints and
 * the file it writes. Run captures console output around each call, and MakeBitmap supplies a 10
 * by 6 BMP inside a per-instance temporary directory. The tests cover a successful resize, too few
 * arguments, and bad input.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Xunit;

namespace ImageResizer.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty directory.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        // Runs ir.exe's internal Main as the program does and returns what it printed.
        private static string Run(params string[] args)
        {
            MethodInfo main = Assembly.Load("ir").GetType("ImageResizer.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Wrapping args in an object array passes it as Main's single string[] parameter
                // rather than as separate arguments.
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restoring in finally keeps a throwing Main from leaving Console redirected for
                // later tests.
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        private string MakeBitmap()
        {
            string file = Path.Combine(_dir, "in.bmp");
            using (Bitmap bitmap = new Bitmap(10, 6))
                bitmap.Save(file, ImageFormat.Bmp);
            return file;
        }

        [Fact]
        public void ResizesAndRoundsSizesUp()
        {
            string fileout = Path.Combine(_dir, "out.bmp");

            string output = Run(MakeBitmap(), fileout, "0.25");

            Assert.EndsWith("OK\n", output);
            using (Image image = Image.FromFile(fileout))
            {
                Assert.Equal(ImageFormat.Bmp, image.RawFormat);
                // 10 times 0.25 is 2.5 and 6 times 0.25 is 1.5, so 3 by 2 shows both sizes rounded
                // up.
                Assert.Equal(new Size(3, 2), image.Size);
            }
        }

        [Fact]
        public void FewerThanThreeArgumentsPrintsUsageOnly()
        {
            string fileout = Path.Combine(_dir, "out.bmp");

            string output = Run(MakeBitmap(), fileout);

            Assert.Contains("SYNTAX: ir.exe <FileInput> <FileOutput> <ResizeFactor>", output);
            Assert.False(File.Exists(fileout));
        }

        [Theory]
        [InlineData("in.bmp", "abc")]
        [InlineData("missing.bmp", "0.25")]
        public void BadFactorOrMissingInputPrintsError(string filein, string factor)
        {
            // Writing in.bmp even when reading missing.bmp means only the file name differs
            // between cases.
            MakeBitmap();
            string fileout = Path.Combine(_dir, "out.bmp");

            string output = Run(Path.Combine(_dir, filein), fileout, factor);

            Assert.Contains("ERROR: ", output);
            Assert.False(File.Exists(fileout));
        }
    }
}
