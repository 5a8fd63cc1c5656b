// Stand-in for the UnityScript runtime that the scripts call: UnityScript.Lang.Array (a growable list
// of objects) and UnityBuiltins.parseInt.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }

        public static implicit operator Array(System.Array items)
        {
            var a = new Array();
            foreach (var item in items) a.items.Add(item);
            return a;
        }

        public int length { get { return items.Count; } }

        /// <summary>Setting past the end grows the array, as UnityScript's does.</summary>
        public object this[int index]
        {
            get { return items[index]; }
            set
            {
                while (items.Count <= index) items.Add(null);
                items[index] = value;
            }
        }

        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public void Add(object value) { items.Add(value); }
        public void Clear() { items.Clear(); }
        public void RemoveAt(int index) { items.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

public static class UnityBuiltins
{
    public static int parseInt(string value) { return int.Parse(value.Trim(), CultureInfo.InvariantCulture); }
}
