// Stand-in for the Actipro image provider (ActiproSoftware.Windows.Media): keeps the chromatic
// adaptation mode the program sets; images are shown as they are.
namespace ActiproSoftware.Windows.Media;

public enum ImageChromaticAdaptationMode
{
    Never,
    Always,
}

public class ImageProvider
{
    public static ImageProvider Default { get; } = new ImageProvider();

    public ImageChromaticAdaptationMode ChromaticAdaptationMode { get; set; }
}
