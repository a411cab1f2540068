/*
 * Chooses the template for a tool panel. Only the output panel view model is recognised, and it
 * receives OutputPanelTemplate.
 */
using System.Windows;
using System.Windows.Controls;

using ExpressConverter.ViewModels.Panels;

namespace ExpressConverter.Views.Common;

public class PanelTemplateSelector : DataTemplateSelector
{
    #region Properties
    public DataTemplate OutputPanelTemplate { get; set; }
    #endregion

    #region DataTemplateSelector Implementation
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Every other item gets null, so a new panel type needs both a property and a branch here.
        return item is OutputPanelWindowViewModel
            ? OutputPanelTemplate
            : null;
    }
    #endregion
}
