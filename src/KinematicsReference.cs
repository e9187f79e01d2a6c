/*
 * Names a model object by type and name and resolves it lazily. The first read of Instance calls
 * ReferenceType's static GetInstanceByName by reflection, including inherited and non-public
 * methods, passes Name and caches the result. A reference built from an object holds that object
 * from the start.
 */
using System;
using System.Reflection;

namespace BelneVel.KinematicsModel
{
    public class KinematicsReference
    {
        public readonly string Name;
        public readonly Type ReferenceType;

        private KinematicsObject instance;

        public KinematicsReference(string name, Type refType)
        {
            this.Name = name;
            this.ReferenceType = refType;
        }

        public KinematicsReference(KinematicsObject instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.Name = instance.Name;
            this.ReferenceType = instance.GetType();
            this.instance = instance;
        }

        public KinematicsObject Instance
        {
            get
            {
                // A null result is not cached, so a lookup that finds nothing is tried again on
                // the next read.
                if (instance == null)
                {
                    MethodInfo getInstance = ReferenceType.GetMethod("GetInstanceByName", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                    instance = (KinematicsObject)getInstance.Invoke(null, new object[] { Name });
                }
                return instance;
            }
        }
    }
}
