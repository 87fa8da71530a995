/*
 * Carries an ordered list of event arguments. Callers build it from an array or with Add, read
 * values back by position with Get, and Array flattens it into the object[] that is sent over the
 * network.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CustomEvents
{
    public class BBParams
    {
        private List<object> objects = new List<object>();

        public object[] Array
        {
            get
            {
                // Each read builds a new array, so changing the returned array leaves the stored
                // list as it was.
                var arr = new object[objects.Count];
                for (int i = 0; i < objects.Count; i++)
                {
                    arr[i] = objects[i];
                }
                return arr;
            }
        }

        public BBParams(params object[] parameters)
        {
            if (parameters == null)
            {
                return;
            }

            for (int i = 0; i < parameters.Length; i++)
            {
                objects.Add(parameters[i]);
            }
        }

        public BBParams()
        {

        }

        public static BBParams Create(object[] parameters)
        {
            var paramsObject = new BBParams();
            if (parameters == null)
            {
                return new BBParams();
            }

            for (int i = 0; i < parameters.Length; i++)
            {
                paramsObject.objects.Add(parameters[i]);
            }
            return paramsObject;
        }

        public void Add(object obj)
        {
            objects.Add(obj);
        }

        public T Get<T>(int index = 0)
        {
            object value = objects[index];
            // The type must match exactly, so a subclass, or an int read as long, logs an error
            // and yields default(T). A null entry throws here, and an index past the end throws on
            // the line above.
            if (value.GetType() != typeof(T))
            {
                Debug.LogError("Does not contain object with index: " + index + " and type:" + typeof(T));
                return default(T);
            }
            return (T)value;
        }
    }
}
