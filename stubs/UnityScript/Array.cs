// Stand-in for UnityScript.Lang.Array (UnityScript runtime): a growable list of objects.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        private readonly List<object> items = new List<object>();

        public object this[int index]
        {
            // Get only here; a UnityScript Array also sets items by index.
            get { return items[index]; }
        }

        public int length
        {
            get { return items.Count; }
        }

        public void Push(object value)
        {
            items.Add(value);
        }

        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                result.SetValue(items[i], i);
            }
            return result;
        }
    }
}
