using System;
using System.Reflection;

namespace Sage.Activation
{
    /// <summary>
    /// Creates the component a <see cref="TypeReader"/> describes: a local instance through its
    /// public parameterless constructor, or a proxy to the remote object at the reader's URL.
    /// </summary>
    public class TypeFactory
    {
        private readonly TypeReader _reader;

        public TypeFactory(TypeReader reader)
        {
            _reader = reader;
        }

        public object GetRemoteObject()
        {
            try
            {
                return Activator.GetObject(_reader.GetActivationType(), _reader.Url);
            }
            catch (TypeFactoryException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new TypeFactoryException(string.Format("Could not connect to '{0}' at '{1}'.", _reader.TypeName, _reader.Url), e);
            }
        }

        public object CreateInstance()
        {
            return Create(_reader, new object[0]);
        }

        /// <summary>
        /// Creates the type the reader's XML names for the lookup, with the constructor taking args.
        /// </summary>
        public object GetLocalObject(string lookup, params object[] args)
        {
            return Create(_reader.ForLookup(lookup), args);
        }

        private static object Create(TypeReader reader, object[] args)
        {
            Type type = reader.GetActivationType();
            try
            {
                return Activator.CreateInstance(type, args);
            }
            catch (TargetInvocationException e)
            {
                throw new TypeFactoryException(string.Format("Could not create '{0}': {1}", type.FullName, e.InnerException.Message), e.InnerException);
            }
            catch (Exception e)
            {
                throw new TypeFactoryException(string.Format("Could not create '{0}': {1}", type.FullName, e.Message), e);
            }
        }

        public static object CreateDotNetComponent(string assemblyName, string typeName)
        {
            return CreateDotNetComponent(assemblyName, typeName, null);
        }

        public static object CreateDotNetComponent(string assemblyName, string typeName, string codebase)
        {
            return new TypeFactory(new TypeReader(typeName, assemblyName, codebase, null)).CreateInstance();
        }
    }
}
