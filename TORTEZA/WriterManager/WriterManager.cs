using System;
using System.Reflection;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.WriterManager
{
    /// <summary>
    /// Loads a writer from its dll: a factory (IMailboxWriterFactory) is asked for CreateInstance(params[0]),
    /// any other class is created with the parameters.
    /// </summary>
    public class WriterManager
    {
        public object GetWriter(string p_strDllPath, string p_strClassName, object[] p_objParams)
        {
            // Passing true makes GetType throw when the class is not in the dll, instead of
            // returning null.
            Type type = Assembly.LoadFrom(p_strDllPath).GetType(p_strClassName, true);
            // Factories get no arguments; any other writer needs a constructor that matches
            // p_objParams.
            object objWriter = Activator.CreateInstance(type, typeof(IMailboxWriterFactory).IsAssignableFrom(type) ? null : p_objParams);
            IMailboxWriterFactory objFactory = objWriter as IMailboxWriterFactory;
            // With a factory, p_objParams[0] must be a CreateMailboxWriterParams, or this throws.
            return objFactory != null ? objFactory.CreateInstance((CreateMailboxWriterParams)p_objParams[0]) : objWriter;
        }
    }
}
