using Xunit;

namespace DFCore.Tests
{
    public class BuildTests
    {
        [Fact]
        public void assemblyIsNamedForTheCommandResolver()
        {
            Assert.Equal("DFCore", typeof(JALNERO.Placeholder).Assembly.GetName().Name);
        }
    }
}
