/*
 * Picks the button template for an effect in the library list. Single effects get the
 * single-button template, grid containers get a template chosen by their layout, and any other
 * effect view model falls back to the single-button template.
 */
using IxtaVan.Desktop.Animation.Anyi.Effects;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.ViewModels.Anyi;

public class AnyiEffectDataTemplateSelector : DataTemplateSelector
{
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Returns null unless the container is a FrameworkElement to look resources up from and
        // the item is an effect view model.
        if (container is FrameworkElement element && item!= null 
            && item is AnyiEffectBaseViewModel anyiEffectBaseViewModel)
        {

            if (anyiEffectBaseViewModel is AnyiSingleEffectViewModel)
            {
                // FindResource searches from the container up through its parents and the
                // application resources, and throws when the key is missing. A resource of another
                // type comes back as null through the as cast.
                return element.FindResource("AnyiButtonSingleDataTemplate") as DataTemplate;
            }

            if (item is AnyiGridContainerEffectViewModel gridContainerEffectViewModel)
            {
                // Single shares the single-button template. Multi2X2, Multi2X3, Multi2X2Trans and
                // any unlisted layout share the multi template. The remaining layouts each have
                // their own template.
                switch (gridContainerEffectViewModel.GridContainerLayout)
                {
                    case GridContainerLayoutEnum.Single:
                        return element.FindResource("AnyiButtonSingleDataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.Multi2X2:
                        return element.FindResource("AnyiButtonMultiDataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.Multi2X3:
                        return element.FindResource("AnyiButtonMultiDataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.Multi5X5:
                        return element.FindResource("AnyiButtonMulti5X5DataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.Multi2X2Trans:
                        return element.FindResource("AnyiButtonMultiDataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.MultiHoriParam2:
                        return element.FindResource("AnyiButtonMultiHoriDataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.MultiHoriParam5:
                        return element.FindResource("AnyiButtonMultiHori5DataTemplate") as DataTemplate;
                    case GridContainerLayoutEnum.MultiListParam5:
                        return element.FindResource("AnyiButtonMultiListDataTemplate") as DataTemplate;   
                    case GridContainerLayoutEnum.Multi5X5Trans:
                        return element.FindResource("AnyiButtonMulti5X5TransDataTemplate") as DataTemplate;
                    default:
                        return element.FindResource("AnyiButtonMultiDataTemplate") as DataTemplate;
                }
            }

            return element.FindResource("AnyiButtonSingleDataTemplate") as DataTemplate;
        }

        return null;
    }
}
