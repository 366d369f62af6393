/*
 * Lets tests stand in for PowerPoint interop interfaces without Office. DispatchProxy builds an
 * object implementing the requested interface, and every member call lands in Invoke. Invoke looks
 * first in Calls by method name, then reads or writes Values for property getters and setters.
 * Create fills these from a setup action or an anonymous object, and Items adds a collection with
 * Count, enumeration and 1-based indexing. FakeTags keeps tag pairs in a list that tests can read
 * back through ListOf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaVan.Tests.Timeline
{
    /// <summary>
    /// Test fake for a PowerPoint interop interface: properties read and write a dictionary,
    /// other calls go to handlers by method name, enumeration goes through "GetEnumerator".
    /// </summary>
    public class OfficeFake : DispatchProxy
    {
        /// <summary>
        /// Property values by property name, without the get_ or set_ prefix.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>
        /// Handlers by raw method name; each takes the call's arguments, and its result is
        /// returned.
        /// </summary>
        public readonly Dictionary<string, Func<object[], object>> Calls = new Dictionary<string, Func<object[], object>>();

        public static T Create<T>(Action<OfficeFake> setup = null) where T : class
        {
            // The proxy derives from OfficeFake and implements T, so the double cast through
            // object reaches the fake's dictionaries.
            var fake = Create<T, OfficeFake>();
            setup?.Invoke((OfficeFake)(object)fake);
            return fake;
        }

        public static T Create<T>(object values) where T : class
        {
            return Create<T>(f =>
            {
                // Each public property of the anonymous object becomes a value of that name, so an
                // Id property answers get_Id.
                foreach (var p in values.GetType().GetProperties())
                {
                    f.Values[p.Name] = p.GetValue(values);
                }
            });
        }

        public static T Items<T>(IList items) where T : class
        {
            return Create<T>(f =>
            {
                f.Values["Count"] = items.Count;
                f.Calls["GetEnumerator"] = a => items.GetEnumerator();
                // Interop collections count from 1, so index 1 reads the first element.
                f.Calls["get_Item"] = a => items[Convert.ToInt32(a[0]) - 1];
            });
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Handlers come first, so one can replace a property getter, as FakeTags does with
            // get_Count.
            if (Calls.TryGetValue(method.Name, out var call))
            {
                return call(args);
            }
            // A getter with no stored value falls through to NotSupportedException, so a test
            // fails on any property it did not prepare.
            if (method.Name.StartsWith("get_") && Values.TryGetValue(method.Name.Substring(4), out var value))
            {
                return value;
            }
            if (method.Name.StartsWith("set_"))
            {
                // A setter stores the value, so later gets return it.
                Values[method.Name.Substring(4)] = args[0];
                return null;
            }
            throw new NotSupportedException(method.Name);
        }
    }

    /// <summary>Tags of a slide or shape: ordered, 1-based, a missing name reads "".</summary>
    public static class FakeTags
    {
        public static Microsoft.Office.Interop.PowerPoint.Tags Create(List<KeyValuePair<string, string>> list = null)
        {
            // The list given is used as is, not copied, so changes made through the fake show in
            // the caller's list.
            list ??= new List<KeyValuePair<string, string>>();
            return OfficeFake.Create<Microsoft.Office.Interop.PowerPoint.Tags>(f =>
            {
                // Stored under a name so ListOf can find the list; it also answers get_List.
                f.Values["List"] = list;
                f.Calls["get_Count"] = a => list.Count;
                // Name(i) gives the key of the i-th pair, counting from 1.
                f.Calls["Name"] = a => list[(int)a[0] - 1].Key;
                // A missing key gives a default pair whose Value is null, which becomes "".
                f.Calls["get_Item"] = a => list.Find(p => p.Key == (string)a[0]).Value ?? "";
                f.Calls["Delete"] = a => { list.RemoveAll(p => p.Key == (string)a[0]); return null; };
                f.Calls["Add"] = a =>
                {
                    var i = list.FindIndex(p => p.Key == (string)a[0]);
                    var pair = new KeyValuePair<string, string>((string)a[0], (string)a[1]);
                    // An existing key is replaced in place, keeping its position; a new key is
                    // appended.
                    if (i < 0) list.Add(pair); else list[i] = pair;
                    return null;
                };
            });
        }

        public static List<KeyValuePair<string, string>> ListOf(Microsoft.Office.Interop.PowerPoint.Tags tags)
        {
            // Returns the very list the fake works on.
            return (List<KeyValuePair<string, string>>)((OfficeFake)(object)tags).Values["List"];
        }
    }
}
