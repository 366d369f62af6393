/*
 * Contract for creating, finding and removing pages keyed by type and a parse URL, or for creating
 * a page from a WPF element.
 */
using System;
using System.Windows;

namespace IxtaVan.Core.Interfaces;

public interface IPageCreator
{
    bool TryCreate(Type type, object? parseUrl);

    void Create(FrameworkElement frameworkElement);

    bool IsExist(Type type, object parseUrl);

    void Remove(Type type, object parseUrl);

    bool IsContain(Type type, object parseUrl);
}
