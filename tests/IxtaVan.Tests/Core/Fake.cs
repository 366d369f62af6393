/*
 * A DispatchProxy that stands in for any interface. Property getters answer from a bag filled from
 * an anonymous object's properties and from later setter calls. Unset getters give the return
 * type's default. The indexer, Count and enumeration are served from an item list. Of<T> builds
 * the proxy and fills its fields before handing it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaVan.Tests.Core
{
    /// <summary>
    /// A PowerPoint interop object as the host would hand it in: properties read from a bag
    /// (unset ones give the default), 1-based indexer and enumeration over Items.
    /// </summary>
    public class Fake : DispatchProxy
    {
        private Dictionary<string, object> _props;
        private IList _items;

        public static T Of<T>(object props = null, IList items = null)
        {
            object proxy = Create<T, Fake>();
            var fake = (Fake)proxy;
            fake._items = items ?? new object[0];
            fake._props = new Dictionary<string, object>();
            // Reads each public property of the anonymous object once, by reflection; a null props
            // leaves the bag empty.
            foreach (var p in props?.GetType().GetProperties() ?? new PropertyInfo[0])
                fake._props[p.Name] = p.GetValue(props);
            return (T)proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // The collection members are checked before the bag, so a bag entry named Item or
            // Count is never used.
            if (method.Name == "GetEnumerator") return _items.GetEnumerator();
            // The index is 1-based: asking for item 1 returns the list's first element.
            if (method.Name == "get_Item") return _items[(int)args[0] - 1];
            if (method.Name == "get_Count") return _items.Count;
            // A setter stores under the name without its prefix, so a later getter for the same
            // property returns the value set.
            if (method.Name.StartsWith("set_")) { _props[method.Name.Substring(4)] = args[0]; return null; }
            if (method.Name.StartsWith("get_") && _props.TryGetValue(method.Name.Substring(4), out var value)) return value;
            var type = method.ReturnType;
            // For example, an unset int or bool property gives 0 or false, while reference types
            // and void methods give null.
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
