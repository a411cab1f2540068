using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ExpressConverter.Common.Imaging;

namespace ExpressConverter.Common.Converters
{
   /// <summary>
   ///  Converts image source to a themed icon resource.
   /// </summary>
   public class ThemeIconConverter : IMultiValueConverter
   {
      /// <summary>
      /// The DPI values are read once per converter instance and cached; this flag stays false
      /// after the first read, so later display scale changes are not picked up.
      /// </summary>
      private bool dpiUpdate = true;

      /// <summary>
      /// Device scale factors from the composition transform, 1.0 at 96 DPI.
      /// </summary>
      private double dpiXConst;
      private double dpiYConst;
      /// <summary>
      /// Absolute DPI passed to the render target, 96 times the scale factor.
      /// </summary>
      private double dpiX;
      private double dpiY;

      /// <summary>
      /// Inversion threshold of color luminosity 
      /// All colors with luminosity value greater than this value will be inverted. [Max 1.0 ... Min 0.0]
      /// </summary>
      /// <remarks>
      /// Default value is 0.5
      /// </remarks>
      private double LuminosityInversionThreshold { get; set; } = 0.5;

      /// <summary>
      /// Provides access to application specific halo colour.
      /// </summary>
      private Color HaloColor { get; set; } = Color.FromRgb(0xF6, 0xF6, 0xF6);

      #region IMultiValueConverter Implementation
      /// <summary>
      /// Converts image source to background aware themed source.
      /// </summary>
      /// <param name="values">The source data being passed to the target.</param>
      /// <param name="targetType">The type of binding target property.</param>
      /// <param name="parameter">The converter parameter to use.</param>
      /// <param name="culture">The culture to use in the converter.</param>
      /// <returns>
      /// A converted value:
      /// Value 0: Image source 
      /// Value 1: Background of container 
      /// </returns>
      public object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
      {
         // return if WPF has not set any input value for property binding
         if ((values[0] == null) || (values[0] == DependencyProperty.UnsetValue))
         {
            return null; // return null to avoid runtime exception
         }

         // throw exception if appropriate background brush property does not bind to correct dependency property
         var background = values[1] as SolidColorBrush ?? throw new TypeAccessException("Background does not set.");

         // An Image element supplies its Source; any other non-image value leaves this null unless
         // it is resolved as a resource below.
         ImageSource? sourceImage;
         if (values[0] is Image image)
         {
            sourceImage = image.Source;
         }
         else
         {
            // Any other value is used only when it is an image source
            sourceImage = values[0] as ImageSource;
         }

         // With this parameter the first value is a resource key, and the looked-up resource
         // replaces whatever was taken from the value itself.
         if (Equals("StaticResource", parameter))
         {
            sourceImage = Application.Current.TryFindResource(values[0]) as ImageSource;
         }

         if (sourceImage is BitmapSource bitmapImage)
         {
            // Bitmaps are recoloured directly against the container background; only vector
            // drawings need rasterizing first.
            return ColorInversion.Convert(bitmapImage, HaloColor, background.Color, LuminosityInversionThreshold);
         }

         if (sourceImage is DrawingImage drawingImage)
         {
            return ColorInversion.Convert(Rasterize(drawingImage), HaloColor, background.Color, LuminosityInversionThreshold);
         }

         // Sources that are neither bitmaps nor drawings, and resource keys that resolve to
         // nothing, produce no icon.
         return null;
      }

      /// <summary>
      /// Not Implemented.
      /// </summary>
      /// <param name="value">The value that is produced by the binding target.</param>
      /// <param name="targetTypes">The array of types to convert back to.  
      /// The array length indicates the number and types of values that are suggested for the method to return.</param>
      /// <param name="parameter">The converter parameter to use.</param>
      /// <param name="culture">The culture to use in the converter.</param>
      /// <returns>None</returns>
      /// <exception cref="NotSupportedException"></exception>
      public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture)
      {
         throw new NotSupportedException("ThemeIconConverter does not support TwoWay or OneWayToSource conversions.");
      }
      #endregion IMultiValueConverter Implementation

      /// <summary>
      /// Converts Drawing Image to WriteableBitmap
      /// </summary>
      /// <param name="drawingImage"></param>
      /// <returns></returns>
      private WriteableBitmap Rasterize(DrawingImage drawingImage)
      {
         // Must run before RasterizeVisual, which reads the cached scale factors and DPI.
         UpdateDPI();
         var drawingVisual = new DrawingVisual();
         using (var drawingContext = drawingVisual.RenderOpen())
         {
            drawingContext.DrawDrawing(drawingImage.Drawing);
            // Closing flushes the drawing into the visual; the using block would also close it on
            // an exception.
            drawingContext.Close();
         }
         return RasterizeVisual(drawingVisual, drawingImage.Width, drawingImage.Height);
      }

      private WriteableBitmap RasterizeVisual(DrawingVisual drawingVisual, double width, double height)
      {
         // Logical size times scale gives device pixels, e.g. a 16 unit icon at 1.5 scale becomes
         // 24 pixels; the cast truncates, so 16.5 units at 1.5 gives 24, not 25.
         var pixelWidth = (int)(width * dpiXConst);
         var pixelHeight = (int)(height * dpiYConst);
         var rtb = new RenderTargetBitmap(pixelWidth, pixelHeight, dpiX, dpiY, PixelFormats.Pbgra32);
         rtb.Render(drawingVisual);
         // The render target is premultiplied; converting to straight alpha gives the inversion
         // unpremultiplied colour values.
         var foc = new FormatConvertedBitmap(rtb, PixelFormats.Bgra32, null, 0);
         return new WriteableBitmap(foc);
      }

      /// <summary>
      /// Get DPI for scaling purpose
      /// </summary>
      private void UpdateDPI()
      {
         if (!dpiUpdate)
         {
            return;
         }

         Matrix m;
         // A throwaway window source exists only to read the device transform and is disposed
         // immediately.
         using (var source = new HwndSource(new HwndSourceParameters()))
         {
            m = source.CompositionTarget.TransformToDevice;
         }

         dpiXConst = m.M11;
         dpiYConst = m.M22;
         // For example a scale of 1.25 gives 120 DPI.
         dpiX = 96 * dpiXConst;
         dpiY = 96 * dpiYConst;
         dpiUpdate = false;
      }
   }
}
