/*
 * Holds two small registries that are filled with Add before use. CommandActor runs an action
 * looked up by name. ViewLocator shows the element registered for one enum value and hides every
 * other registered element.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace IxtaVan.Desktop.Utils
{
    public class CommandActor
    {
        private Dictionary<string, Action> _commandPairs;
        /// <summary>
        /// 命令名和动作
        /// </summary>
        public void Add(string commandName, Action action)
        {
            // Adding a name a second time throws ArgumentException, because Dictionary.Add rejects
            // duplicate keys.
            _commandPairs.Add(commandName, action);
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(string actionName)
        {
            // Blank and unregistered names both return quietly, and names match case-sensitively
            // under the default comparer.
            if (string.IsNullOrWhiteSpace(actionName)) return;

            if (_commandPairs.TryGetValue(actionName, out var action))
            {
                action?.Invoke();
            }
        }
        public CommandActor()
        {
            _commandPairs = new Dictionary<string, Action>();
        }
    }
    public class ViewLocator<TEnum> where TEnum : Enum
    {
        private Dictionary<TEnum, FrameworkElement> _viewPairs;
        public void Add(TEnum enumValue, FrameworkElement view)
        {
            _viewPairs.Add(enumValue, view);
        }
        public void SetView(TEnum enumValue)
        {
            foreach (var kvp in _viewPairs)
            {
                // Hidden keeps each element's layout space, unlike Collapsed. A value with no
                // registered view hides them all.
                if (kvp.Key.Equals(enumValue))
                    kvp.Value.Visibility = Visibility.Visible;
                else
                    kvp.Value.Visibility = Visibility.Hidden;
            }
        }
        public ViewLocator()
        {
            _viewPairs = new Dictionary<TEnum, FrameworkElement>();
        }
    }
}
