/*
 * Page transition styles: slide alone, or slide combined with a fade.
 */
namespace SQLWaysBA.Common.Controls
{
    using System.Windows.Controls;
    using System.Windows;

    public enum PageTransitionType
    {
        Slide,
        SlideAndFade,
    }
}
