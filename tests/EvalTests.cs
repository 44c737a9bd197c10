/*
 * xUnit tests that run Eval.Evaluate on small scripts and check four things: numeric results come
 * back as double, scripts that assign the values and code locals still return their last
 * expression, syntax errors throw with a message containing "Unexpected", and scripts can reach
 * the System namespace.
 */
using Xunit;

public class EvalTests
{
    [Fact]
    public void EvaluatesScriptWithValues()
    {
        Assert.Equal(42.0, new Eval().Evaluate("values[0] * 2", new object[] { 21 }));
    }

    [Fact]
    public void ReadsBackWhatTheScriptAssignsToItsLocals()
    {
        Assert.Equal("x", new Eval().Evaluate("values = [1, 2]; code = null; 'x'", null));
    }

    [Fact]
    public void SyntaxErrorNamesTheScriptsError()
    {
        Assert.Contains("Unexpected", Assert.ThrowsAny<System.Exception>(() => new Eval().Evaluate("1 +", null)).Message);
    }

    [Fact]
    public void ScriptsUseTheSystemNamespace()
    {
        Assert.Equal(7.0, new Eval().Evaluate("System.Math.Max(3, 7)", null));
    }
}
