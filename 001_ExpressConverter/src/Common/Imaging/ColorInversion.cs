using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ExpressConverter.Common.Imaging
{
   /// <summary>
   /// Recolours an icon bitmap for the background it is shown on.
   /// </summary>
   public static class ColorInversion
   {
      /// <summary>
      /// Halo pixels take the background colour; on a dark background every pixel whose
      /// luminosity is above the threshold is inverted. Alpha is kept.
      /// </summary>
      public static BitmapSource Convert(BitmapSource source, Color halo, Color background, double threshold)
      {
         var bitmap = new WriteableBitmap(source.Format == PixelFormats.Bgra32 ? source : new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0));
         int stride = bitmap.PixelWidth * 4;
         var pixels = new byte[stride * bitmap.PixelHeight];
         bitmap.CopyPixels(pixels, stride, 0);

         bool isDarkBackground = Luminosity(background.R, background.G, background.B) < 0.5;
         for (int i = 0; i < pixels.Length; i += 4)
         {
            byte b = pixels[i], g = pixels[i + 1], r = pixels[i + 2];
            if (r == halo.R && g == halo.G && b == halo.B)
            {
               pixels[i] = background.B;
               pixels[i + 1] = background.G;
               pixels[i + 2] = background.R;
            }
            else if (isDarkBackground && Luminosity(r, g, b) > threshold)
            {
               pixels[i] = (byte)(255 - b);
               pixels[i + 1] = (byte)(255 - g);
               pixels[i + 2] = (byte)(255 - r);
            }
         }

         bitmap.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), pixels, stride, 0);
         bitmap.Freeze();
         return bitmap;
      }

      /// <summary>
      /// Perceived luminosity, 0.0 (black) to 1.0 (white).
      /// </summary>
      private static double Luminosity(byte r, byte g, byte b)
         => (0.299 * r + 0.587 * g + 0.114 * b) / 255.0;
   }
}
