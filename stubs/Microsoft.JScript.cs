// Stand-in for Microsoft.JScript, the .NET Framework's JScript runtime, which no registry serves:
// only the members that src/ calls, running the scripts on Jint.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public interface INeedEngine
    {
        VsaEngine GetEngine();
        void SetEngine(VsaEngine engine);
    }

    public enum JSFunctionAttributeEnum
    {
        HasStackFrame,
    }

    public class JSFunctionAttribute : Attribute
    {
        /// <summary>
        /// The attributes value is dropped in this stub, unlike Microsoft.JScript, whose attribute
        /// keeps it and returns it from GetAttributeValue.
        /// </summary>
        public JSFunctionAttribute(JSFunctionAttributeEnum attributes)
        {
        }
    }

    public class JSLocalField
    {
        internal string name;
        internal int slotNumber;

        /// <summary>
        /// The type handle is not kept in this stub, unlike Microsoft.JScript, whose local field
        /// records its declared type.
        /// </summary>
        public JSLocalField(string name, RuntimeTypeHandle type, int slotNumber)
        {
            this.name = name;
            this.slotNumber = slotNumber;
        }
    }

    public class StackFrame
    {
        internal JSLocalField[] fields;
        public object[] localVars;

        public static void PushStackFrameForMethod(object thisObj, JSLocalField[] fields, VsaEngine engine)
        {
            engine.frames.Push(new StackFrame { fields = fields, localVars = new object[fields.Length] });
        }
    }

    public class GlobalScope
    {
        public VsaEngine engine;

        public GlobalScope(GlobalScope parent, VsaEngine engine)
        {
            this.engine = engine;
        }
    }

    public class Eval
    {
        // Binds the top frame's locals by name, runs the source, then reads them back.
        public static object JScriptEvaluate(object source, object unsafeOption, VsaEngine engine)
        {
            StackFrame frame = engine.frames.Peek();
            foreach (JSLocalField field in frame.fields)
            {
                engine.jint.SetValue(field.name, frame.localVars[field.slotNumber]);
            }

            Jint.Native.JsValue result = engine.jint.Evaluate(Convert.ToString(source, true));
            foreach (JSLocalField field in frame.fields)
            {
                frame.localVars[field.slotNumber] = engine.jint.GetValue(field.name).ToObject();
            }

            return result.ToObject();
        }
    }

    public class Import
    {
        public static void JScriptImport(string name, VsaEngine engine)
        {
            engine.jint.SetValue(name, new Jint.Runtime.Interop.NamespaceReference(engine.jint, name));
        }
    }

    public class Convert
    {
        public static string ToString(object value, bool explicitOK)
        {
            return value == null ? null : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static Array ToNativeArray(object value, RuntimeTypeHandle elementType)
        {
            return value == null ? null : new System.Collections.ArrayList((System.Collections.ICollection)value).ToArray(Type.GetTypeFromHandle(elementType));
        }
    }
}

namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        internal Jint.Engine jint = new Jint.Engine();
        internal Stack<StackFrame> frames = new Stack<StackFrame>();

        // Runs the global code of each [CompilerGlobalScope] class in the type's assembly.
        public static VsaEngine CreateEngineWithType(RuntimeTypeHandle type)
        {
            VsaEngine engine = new VsaEngine();
            foreach (Type scope in Type.GetTypeFromHandle(type).Assembly.GetTypes())
            {
                if (scope.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGlobalScopeAttribute)))
                {
                    object instance = Activator.CreateInstance(scope, new GlobalScope(null, engine));
                    foreach (MethodInfo method in scope.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (method.GetParameters().Length == 0)
                        {
                            method.Invoke(instance, null);
                        }
                    }
                }
            }

            return engine;
        }

        public object ScriptObjectStackTop()
        {
            return frames.Peek();
        }

        public void PopScriptObject()
        {
            frames.Pop();
        }
    }
}
