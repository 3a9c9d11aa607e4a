/*
 * Checks the shared Factory.Instance: which plug-ins it loads, how it splits method text into a
 * name and parameter items, that it runs Scale on readings, and what it returns when no plug-in
 * has the given name.
 */
using Xunit;

namespace Zenrolor.Maths.Tests
{
    public class FactoryTests
    {
        [Fact]
        public void LoadsEachPluginDllAndSkipsOtherFiles()
        {
            Assert.Equal(new[] { "Scale" }, Factory.Instance.AllMaths.Keys);
        }

        [Fact]
        public void ParsesMethodText()
        {
            var factory = Factory.Instance;
            Assert.Equal("Scale", factory.GetMethodName("Scale(2, {a,b})"));
            // The space after the comma is gone from the returned parameter text.
            Assert.Equal("2,{a,b}", factory.GetMethodParameter("Scale(2, {a,b})"));
            Assert.Equal(new[] { "2", "{a,b}" }, factory.GetParameters("2,{a,b}"));
            // A braced group stays one item, so the text splits into four items.
            Assert.Equal(new[] { "2", "{a,b}", "3", "4" }, factory.GetParameters(factory.GetMethodParameter("Scale(2,{a,b},3,4)")));
            Assert.Equal(new[] { "{a,b" }, factory.GetParameters("{a,b"));
            Assert.Equal("Scale", factory.GetMethodName("Scale"));
            Assert.Equal(string.Empty, factory.GetMethodParameter("Scale"));
        }

        [Fact]
        public void ExecutesTheNamedPlugin()
        {
            var result = Factory.Instance.Execute("Scale(2,1)", new object[] { 1.5, 3.0 }, "test");
            // Scale(2,1) maps 1.5 to 1.5*2+1=4 and 3 to 3*2+1=7.
            Assert.Equal(new object[] { 4.0, 7.0 }, result);
        }

        [Fact]
        public void PassesReadingsThroughWithoutAPlugin()
        {
            var factory = Factory.Instance;
            // A blank name with one reading returns that reading itself, not an array.
            Assert.Equal(1.5, factory.Execute(" ", new object[] { 1.5 }, "test"));
            var readings = new object[] { 1.5, 3.0 };
            // An unknown name returns the same array instance, and an empty array gives null.
            Assert.Same(readings, factory.Execute("Nope(2)", readings, "test"));
            Assert.Null(factory.Execute("Nope(2)", new object[0], "test"));
        }
    }
}
