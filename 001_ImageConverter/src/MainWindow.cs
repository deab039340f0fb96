/*
 * Converts a chosen bitmap into a C array for a microcontroller and shows a preview of the result.
 * Loading a file stores its path in _filename. Process then decodes the first frame as Bgr24,
 * rejects anything over 640x480, copies out the pixels and sends them to the RGB565 or 8-bit gray
 * converter chosen in the combo box. That converter's output feeds both the preview and
 * ArrayToCode. A format change or the second button reruns Process on the stored path.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.IO.Packaging;
using System.Windows.Media;
using System.Text; 
using System.Windows.Media.Imaging;

namespace ImageConverter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        
        /// <summary>
        /// Path of the last picked file; it is empty until one is chosen, and Process does nothing
        /// while it stays empty.
        /// </summary>
        private string _filename = string.Empty;

	 	/// <summary>
	 	/// These strings are both the combo box items and the switch labels in Process, so the two
	 	/// must stay identical.
	 	/// </summary>
	 	const string rgb565_option = "RGB565 (16 bit)";
		const string gray8_option = "GRAY (8 bit)";

		 
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
             
			// No item is selected here, so until the user picks one, Process falls into the
			// default branch.
			cbFormat.Items.Add(rgb565_option);
			cbFormat.Items.Add(gray8_option);
            
        }

        private void btnLoadImage_Click(object sender, RoutedEventArgs e)
        {
            LoadImage();
        }

        private void LoadImage()
        {
            OpenFileDialog dialog = new OpenFileDialog() { DefaultExt = "*.bmp", Filter = "Bitmap (*.bmp)|*.bmp|All files (*.*)|*.*" };
            dialog.ShowDialog();
            // A cancelled dialog leaves FileName empty, which clears the path and makes Process
            // return early.
            _filename = dialog.FileName;
            Process();
        }

		private void button1_Click(object sender, RoutedEventArgs  e)
		{
			Process(); 
		}


        private void  Process()
        {
            if (string.IsNullOrEmpty(_filename)) 
				return;

            
            BitmapDecoder decoder;
            BitmapSource  frame;

            try
            {
                 // The frame is converted to Bgr24, so the 3-byte stepping below fits every source
                 // format.
                 decoder = BitmapDecoder.Create(new Uri(_filename, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                // Only the first frame of a multi-frame file is converted.
                frame = new FormatConvertedBitmap(decoder.Frames[0], PixelFormats.Bgr24, null, 0);          
            }
            catch (Exception)
            {
                MessageBox.Show("Not supported file. Please choose .bmp at 24bpp.");
                return; 
            }
             //Get height and width
            int height = frame.PixelHeight ; 
            int width = frame.PixelWidth;

            if (width  > 640  | height >480 )
			{
				MessageBox.Show("Maximum image size 640x480. Code not optimized and large image are too slow to process.");
                return ;
			}
                

            // Calculate Stride
            int stride = width * ((frame.Format.BitsPerPixel + 7) / 8);
           
            // Show soruce image
            imgSrc.Source = new BitmapImage(new Uri(_filename));

            //Copy to byte array
            byte[] pixelData = new byte[height * stride];
            frame.CopyPixels(pixelData, stride, 0);

			int imageSize = 0;

			string code = string.Empty;

			// With nothing selected, the default branch leaves the preview unchanged and still
			// writes the header, with IMAGE_SIZE 0.
			switch (cbFormat.SelectedValue as string)
			{
					 
				case rgb565_option :
					// Two bytes per pixel, e.g. 640x480 gives 614400.
					imageSize = width * height * 2;
			 
					ushort[] rgb565pixel = RGB24toRGB565(pixelData); 

					code= ArrayToCode(rgb565pixel);

					// Create a BitmapSource and assign it to the Image control
					imgPreview.Source = BitmapSource.Create(width, height, frame.DpiX,
						frame.DpiY, PixelFormats.Bgr565, null, rgb565pixel, width * 2);


					break;

				case gray8_option :
					imageSize = width * height;
					byte[] gray8pixel = RGB24togray8(pixelData); 

					code = ArrayToCode(gray8pixel);

					// Create a BitmapSource and assign it to the Image control
					imgPreview.Source = BitmapSource.Create(width, height, frame.DpiX,
						frame.DpiY, PixelFormats.Gray8, null, gray8pixel, width);
					 
					break;
				default:
					 
					break;
			}

			txtCode.Text = string.Format(

			"#define IMAGE_SIZE\t\t{0}\r\n" + 
			"#define IMAGE_HEIGHT\t\t{1}UL\r\n" + 
			"#define IMAGE_WIDTH\t\t{2}UL\r\n", imageSize, height, width)
			+ code  ;

          


             
        }


        /// <summary>
        /// Expects 3 bytes per pixel in the order the decoder copies them. For 24bpp BMP in WPF
        /// that is Bgr24, so blue comes first and red last. Packed as red&lt;&lt;11 |
        /// green&lt;&lt;5 | blue. Example: white (255,255,255) gives 0xFFFF.
        /// </summary>
        private ushort[] RGB24toRGB565(byte[] bytes)
        {
            ushort[] converted = new ushort[bytes.Length / 3];

            uint pixelindex = 0;
            byte r, g, b;
            for (int i = 0; i < bytes.Length; i += 3)
            {
                b = bytes[i];
                g = bytes[i + 1];
                r = bytes[i + 2];

                // Each field keeps only its top bits, 5 for red and blue and 6 for green, e.g.
                // green 128 gives 32<<5 = 0x400.
                converted[pixelindex] = (ushort)(((r >> 3) & 0x1F) << 11 | ((g >> 2) & 0x3F) << 5 | ((b >> 3) & 0x1F));
                 

                pixelindex++;
            }

            return converted;
        }

        private byte[] RGB24togray8(byte[] bytes)
        {
            byte[] converted = new byte[bytes.Length / 3];

            uint pixelindex = 0;
            byte r, g, b;
            for (int i = 0; i < bytes.Length; i += 3)
            {
                b = bytes[i];
                g = bytes[i + 1];
                r = bytes[i + 2];

                // Plain unweighted mean; the int sum tops out at 765, so the result stays within
                // 0..255, e.g. (30,60,90) gives 60.
                converted[pixelindex] = (byte)((r + g + b) / 3);
                 
                pixelindex++;
            }

            return converted;
        }

        private string ArrayToCode(Array values)
		{
			// The element type follows the runtime array type: byte[] gives uint8_t, and anything
			// else gives uint16_t.
			StringBuilder sb = new StringBuilder("const " + (values is byte[] ? "uint8_t" : "uint16_t") + " image[] PROGMEM = {");
			foreach (var value in values)
			{
				sb.Append("0x");
				// Hex without zero padding, so values print as e.g. 0x5 or 0xF800.
				sb.Append((value as IFormattable).ToString("X",null)); 
				sb.Append(",");
			}

			// Drops the comma after the last element.
			sb.Remove(sb.Length - 1, 1);
			sb.Append("};");



			return sb.ToString();
		}



		private void comboBox1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Regenerates the preview and code for the new format on the current file.
			Process(); 
		}

		private void btnCopyCode_Click(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText(txtCode.Text); 
		}
	}

	 
}
