/*
 * Keeps the root objects for path binding as an ordered list of name and value pairs, and names
 * may repeat. FindByName returns the value of the first pair added whose name equals the given one
 * under case-sensitive comparison, or null if none does. GetAllObject returns every value in the
 * order added.
 */
using JalsaLia.TemplateEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Guardian.Model.ObjectBind
{
    internal class ObjectBindCtx : IObjectBindCtx
    {
        private class RootObject
        {
            public string Name;
            public object ObjVal;
            public RootObject(string name,object val)
            {
                Name = name;
                ObjVal = val;
            }
        }
        List<RootObject> objs = new List<RootObject>();
        public void AddObject(string name, object val)
        {
            objs.Add(new RootObject(name,val));
        }

        public object FindByName(string name)
        {
            foreach (RootObject ro in objs)
            {
                if (ro.Name.Equals(name))
                {
                    return ro.ObjVal;
                }
            }
            return null;
        }

        public object[] GetAllObject()
        {
            List<object> ret = new List<object>();
            foreach (RootObject ro in this.objs)
            {
                ret.Add(ro.ObjVal);
            }

            return ret.ToArray();
        }
    }
}
