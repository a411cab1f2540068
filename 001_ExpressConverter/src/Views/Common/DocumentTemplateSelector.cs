/*
 * Picks the data template for a document tab from the runtime type of its view model. Quick
 * conversion and editor documents each get the template set on the matching property.
 */
using System.Windows;
using System.Windows.Controls;

using ExpressConverter.ViewModels.Documents;

namespace ExpressConverter.Views.Common;

public class DocumentTemplateSelector : DataTemplateSelector
{
    #region Properties
    public DataTemplate QuickConversionTemplate { get; set; }
    public DataTemplate EditorTemplate { get; set; }
    #endregion

    #region DataTemplateSelector Implementation
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Any other item, including null, gets null, and an unset template property yields null
        // too. WPF then falls back to its default template lookup.
        return item is QuickConversionDocumentViewModel
            ? QuickConversionTemplate
            : item is EditorDocumentViewModel
            ? EditorTemplate
            : null;
    }
    #endregion
}
