/*
 * Register records which class stands behind a type. Resolve first checks the cache of built
 * instances. It then builds and caches an instance of a registered type's class, or builds an
 * uncached instance of an unregistered concrete type. Create and Resolve call each other: every
 * constructor parameter is resolved the same way before the constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydara.Mobile.IOC
{
    /// <summary>
    /// The container of the library and its app. A registered interface resolves to one shared
    /// instance; a class that nothing registered resolves to a new instance each time, its
    /// constructor's parameters resolved from the container.
    /// </summary>
    public class CydaraIOC
    {
        private readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static CydaraIOC Container { get; } = new CydaraIOC();

        public void Register<TInterface, TImplementation>()
            where TImplementation : class, TInterface
        {
            this.implementations[typeof(TInterface)] = typeof(TImplementation);
            // Dropping the cached instance makes a re-registration take effect on the next Resolve
            // instead of returning the object built from the old class.
            this.instances.Remove(typeof(TInterface));
        }

        public T Resolve<T>()
        {
            return (T)this.Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            object instance;
            if (this.instances.TryGetValue(type, out instance))
            {
                return instance;
            }

            Type implementation;
            if (this.implementations.TryGetValue(type, out implementation))
            {
                instance = this.Create(implementation);
                this.instances[type] = instance;
                return instance;
            }

            // An unregistered interface or abstract class has nothing that can be constructed, so
            // it fails here, naming the type.
            if (type.IsInterface || type.IsAbstract)
            {
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
            }

            return this.Create(type);
        }

        private object Create(Type type)
        {
            // Picks the public constructor with the most parameters; ties go to whichever
            // GetConstructors lists first, and a type with no public constructor makes First
            // throw.
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p => this.Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
