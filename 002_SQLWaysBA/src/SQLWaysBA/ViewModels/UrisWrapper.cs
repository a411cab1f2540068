/*
 * Appends the text form of every public property value of type T to the given collection.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;

namespace SQLWaysBA.ViewModels
{
    public static class UrisWrapper
    {
        public static void GetUris<T>(ref StringCollection collection)
        {
            Type uriInfo = typeof(T);
            foreach (PropertyInfo property in uriInfo.GetProperties())
            {
                // With a null target, only static properties can be read here.
                string uri = property.GetValue(null, null).ToString();
                collection.Add(uri);
            }
        }
    }
}
