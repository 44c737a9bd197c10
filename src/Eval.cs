/*
 * Runs a JScript source string through the JScript engine's eval and returns the result. Evaluate
 * pushes a stack frame whose three slots hold `code`, `values` and the return value, so the
 * evaluated script can see them. It then evaluates the string and reads the slots back. The result
 * is written back to the frame, and the frame is popped in a finally block. The engine comes from
 * GetEngine, which creates one on first use unless SetEngine supplied it.
 */
using System;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;

[System.Serializable]
public class Eval : Microsoft.JScript.INeedEngine
{
    /// <summary>
    /// Not serialized, so after deserialization this is null and the next GetEngine call creates a
    /// new engine.
    /// </summary>
    [System.NonSerialized]
    private Microsoft.JScript.Vsa.VsaEngine vsaEngine;

    [JSFunction(JSFunctionAttributeEnum.HasStackFrame)]
    public virtual object Evaluate(string code, object[] values)
    {
        object result = null;

        // Slot indices 0, 1 and 2 here must match the indexes used on `locals` below.
        StackFrame.PushStackFrameForMethod(this, new JSLocalField[]
        {
            new JSLocalField("code", typeof(string).TypeHandle, 0),
            new JSLocalField("values", typeof(object[]).TypeHandle, 1),
            new JSLocalField("return value", typeof(object).TypeHandle, 2),
        }, ((INeedEngine)this).GetEngine());

        try
        {
            object[] locals = ((StackFrame)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).localVars;
            locals[0] = code;
            locals[1] = values;
            locals[2] = result;
            object evaluated = Microsoft.JScript.Eval.JScriptEvaluate(code, null, ((INeedEngine)this).GetEngine());

            // Slots are read back after eval because the evaluated script may have reassigned
            // `code` or `values`; `values` is converted back to a native object array.
            object[] localsAfterEval = ((StackFrame)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).localVars;
            code = Microsoft.JScript.Convert.ToString(localsAfterEval[0], true);
            values = (object[])Microsoft.JScript.Convert.ToNativeArray(localsAfterEval[1], typeof(object).TypeHandle);
            result = localsAfterEval[2];
            // The eval result overwrites the value read from slot 2, so it is what Evaluate
            // returns.
            result = evaluated;

            object[] localsOnReturn = ((StackFrame)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).localVars;
            localsOnReturn[0] = code;
            localsOnReturn[1] = values;
            localsOnReturn[2] = result;
        }
        finally
        {
            ((INeedEngine)this).GetEngine().PopScriptObject();
        }

        return result;
    }

    public Eval()
    {
    }

    Microsoft.JScript.Vsa.VsaEngine Microsoft.JScript.INeedEngine.GetEngine()
    {
        // A prior SetEngine(null) also lands here, so a fresh engine is created.
        if (this.vsaEngine == null)
        {
            vsaEngine = Microsoft.JScript.Vsa.VsaEngine.CreateEngineWithType(typeof(Eval).TypeHandle);
        }

        return vsaEngine;
    }

    void Microsoft.JScript.INeedEngine.SetEngine(Microsoft.JScript.Vsa.VsaEngine engine)
    {
        vsaEngine = engine;
    }
}
