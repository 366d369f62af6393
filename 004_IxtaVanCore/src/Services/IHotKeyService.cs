/*
 * Hot-key contract: IsKeyDown tests a key group string. Callbacks taking SimpleRoutedEventArgs can
 * be registered for every key, for single keys, or for the service closing, with matching
 * unsubscribes for the first two.
 */
using System;
using System.Windows;
using IxtaVan.Core.Model;
using IxtaVan.Core.Events;

namespace IxtaVan.Core.Services;

public interface IHotKeyService
{
    /// <summary>
    /// 判断指定键或键列表是否被按下
    /// </summary>
    /// <param name="keyGroups"></param>
    /// <returns></returns>
    bool IsKeyDown(string keyGroups);

    void EveryKeySubscribe(Action<SimpleRoutedEventArgs> action);

    void EveryKeyUnsubscribe(Action<SimpleRoutedEventArgs> action);

    void SingleKeySubscribe(Action<SimpleRoutedEventArgs> action);

    void SingleKeyUnsubscribe(Action<SimpleRoutedEventArgs> action);

    void CloseHotKeyServiceSubscribe(Action<SimpleRoutedEventArgs> action);
}
