/*
 * Reads and writes instance fields and properties of an object by name through reflection. The
 * getters return null and the setters do nothing when no member matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    class DataReflectUtil
    {
        public static object GetByFieldName(object obj, string name)
        {
            Type type = obj.GetType();
            // DeclaredOnly limits the lookup to members declared on the runtime type itself, so an
            // inherited field is not found. A null result can mean either that no field matched or
            // that the field holds null.
            FieldInfo info = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return null;
            }
            return info.GetValue(obj);
        }

        public static object GetByPropName(object obj, string name)
        {
            Type type = obj.GetType();
            // Same declared-only rule as for fields: an inherited property yields null.
            PropertyInfo info = type.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return null;
            }
            return info.GetValue(obj, null);
        }

        public static string[] GetPropNames(object obj)
        {
            Type type = obj.GetType();
            List<string> list = new List<string>();
            // GetProperties with no flags lists public instance and static properties, including
            // inherited ones. A listed name can therefore still return null from GetByPropName.
            foreach (PropertyInfo info in type.GetProperties())
            {
                list.Add(info.Name);
            }

            return list.ToArray();
        }

        public static void SetByFieldName(object obj, string name, object value)
        {
            Type type = obj.GetType();
            FieldInfo info = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return;
            }
            // The value must be assignable to the field's type, or FieldInfo.SetValue throws.
            info.SetValue(obj, value);
        }

        public static void SetByPropName(object obj, string name, object value)
        {
            Type type = obj.GetType();
            PropertyInfo info = type.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return;
            }
            info.SetValue(obj, value, null);
        }
    }
}
