using System;

namespace TORTEZA.ReaderManager
{
    using System.Reflection;

    /// <summary>
    /// Loads a reader from its dll and creates it with the parameters.
    /// </summary>
    public class ReaderManager
    {
        public object GetReader(string p_strDllPath, string p_strClassName, object[] p_objParams)
        {
            // GetType with true throws when the class is missing. The constructor is chosen by the
            // types of the values in p_objParams.
            return Activator.CreateInstance(Assembly.LoadFrom(p_strDllPath).GetType(p_strClassName, true), p_objParams);
        }
    }
}
