using Xunit;

namespace DFCore.Tests
{
    public class BuildTests
    {
        [Fact]
        public void assemblyIsNamedForTheCommandResolver()
        {
            Assert.Equal("DFCore", typeof(JALNERO.Editors.UI.CommonFormElements.DFScript.DFScriptHelper).Assembly.GetName().Name);
        }
    }
}
