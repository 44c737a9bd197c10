/*
 * Global scope that reuses its parent's engine and, when ImportSystem is called, imports the
 * System namespace into that engine.
 */
using System.Runtime.CompilerServices;
using Microsoft.JScript;

[CompilerGlobalScope]
public class SystemImportScope : GlobalScope
{
    public SystemImportScope(GlobalScope parent) : base(parent, parent.engine)
    {
    }

    public object ImportSystem()
    {
        Microsoft.JScript.Import.JScriptImport("System", this.engine);
        return null;
    }
}
